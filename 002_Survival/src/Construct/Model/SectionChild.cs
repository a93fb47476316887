/*
 * Holds a grid cell (X, Y, Z) with an orientation, plus its world position from
 * Coordinates.ToWorld. Position is assigned a default first because a struct must be fully
 * assigned before this is passed on. CompareTo matches a Section on all three coordinates and the
 * orientation, and ignores Position.
 */
using UnityEngine;

namespace Construct.Model
{
    public struct SectionChild
    {
        public int X;
        public int Y;
        public int Z;
        public Air Orientation;
        public Vector3 Position;

        public SectionChild(int x, int y, int z, Air orientation)
        {
            X = x;
            Y = y;
            Z = z;
            Orientation = orientation;
            Position = new Vector3();
            Position = Coordinates.ToWorld(this);
        }

        public SectionChild(Location location, Air orientation)
        {
            X = location.X;
            Y = location.Y;
            Z = location.Z;
            Orientation = orientation;
            Position = new Vector3();
            Position = Coordinates.ToWorld(this);
        }

        public bool CompareTo(Section section)
        {
            return section.X == X && section.Y == Y && section.Z == Z && section.Orientation == Orientation;
        }
    }
}
