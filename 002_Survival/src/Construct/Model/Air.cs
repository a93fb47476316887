using System;

namespace Construct.Model
{
    /// <summary>
    /// Where in a grid cell a piece sits: on the ground, in the centre or on one of the walls.
    /// </summary>
    [Flags]
    public enum Air
    {
        None = 0,
        Ground = 1,
        Center = 2,
        Front = 4,
        Back = 8,
        Left = 16,
        Right = 32,
        All = Ground | Center | Front | Back | Left | Right,
    }
}
