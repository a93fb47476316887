namespace Things.Enums
{
    /// <summary>
    /// Kind of a thing.
    /// </summary>
    public enum ThingClass
    {
        None,
        Tools,
        Weapon,
        LongrangedWeapon,
        /// <summary>Worn in the equipment storage.</summary>
        Armor,
    }
}
