namespace DefaultNamespace.ModernShop.Banners
{
    /// <summary>
    /// Banners a shop tab can show above its cells.
    /// </summary>
    public enum ModernShopBannerType
    {
        Subscription,
        SpecialOffer,
        Sale
    }
}
