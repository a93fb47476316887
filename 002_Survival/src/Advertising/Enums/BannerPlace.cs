namespace Advertising.Enums
{
    /// <summary>
    /// Screen that asks for a banner (AdvertiseShow.ShowBanner).
    /// </summary>
    public enum BannerPlace
    {
        None,
        Hud
    }
}
