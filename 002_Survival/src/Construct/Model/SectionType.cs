namespace Construct.Model
{
    /// <summary>
    /// What a construction stands on or how it is supported.
    /// </summary>
    public enum SectionType
    {
        Ground,
        Wall,
        Center,
        InWater,
        InWaterConnected,
        AirGround,
        Air,
    }
}
