namespace Things.Enums
{
    /// <summary>
    /// What a thing is used for; resource data names the tool it needs by these names.
    /// </summary>
    public enum ThingUse
    {
        None,
        Axe,
        Pickaxe,
        Hammer,
        Hook,
        MetalHook,
        FishingRod,
    }
}
