namespace DefaultNamespace.ModernShop.Other
{
    /// <summary>
    /// How many shop offers are marked as new for the player (the HUD shows it on RedMarkerShop).
    /// </summary>
    public static class RedMarkerForModernShopManager
    {
        public static int ScoreMarked { get; set; }
    }
}
