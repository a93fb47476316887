namespace DefaultNamespace.ModernShop
{
    /// <summary>
    /// Ribbon over a shop cell; its colour comes from ModernShopData.
    /// </summary>
    public enum TypeRibbon
    {
        None,
        Hit,
        BestPrice,
        Sale,
        New
    }
}
