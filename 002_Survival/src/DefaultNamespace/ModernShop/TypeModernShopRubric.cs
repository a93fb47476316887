namespace DefaultNamespace.ModernShop
{
    /// <summary>
    /// Tabs of the shop.
    /// </summary>
    public enum TypeModernShopRubric
    {
        Special,
        Dublons,
        Sets,
        Resources
    }
}
