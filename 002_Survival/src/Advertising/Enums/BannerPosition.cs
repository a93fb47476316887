namespace Advertising.Enums
{
    /// <summary>
    /// Where a banner is shown; passed to the native side as its int value.
    /// </summary>
    public enum BannerPosition
    {
        Bottom,
        Top
    }
}
