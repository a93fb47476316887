namespace Advertising.Enums
{
    /// <summary>
    /// Screen that asks for a banner (AdvertiseShow.ShowBanner); no place is named in the code yet.
    /// </summary>
    public enum BannerPlace
    {
        None
    }
}
