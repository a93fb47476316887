namespace Other
{
    /// <summary>
    /// Items taken out of the belt when an old save is moved to the five-slot belt, by slot, so
    /// they can be given back to the player; an empty slot holds null and 0. Old belts had up to
    /// eight slots.
    /// </summary>
    public static class AddItemAfterSetNewInterface
    {
        public static readonly string[] Item = new string[8];
        public static readonly int[] Quantity = new int[8];
    }
}
