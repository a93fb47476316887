namespace Advertising.Enums
{
    /// <summary>
    /// Load state of a fullscreen ad.
    /// </summary>
    public enum AdState
    {
        Loading,
        Ready,
        NotReady
    }
}
