namespace Survival.Scales.DataBase
{
    /// <summary>
    /// How an effect changes a characteristic.
    /// </summary>
    public enum EffectType
    {
        up,
        down,
        boost,
        increment,
        minLimit,
        maxLimit
    }
}
