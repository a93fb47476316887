namespace Advertising.Enums
{
    /// <summary>
    /// Outcome of an ad preload or show. Success must stay 0 and Fail 2: the providers cast them.
    /// </summary>
    public enum Result
    {
        Success = 0,
        GlobalError = 1,
        Fail = 2,
        NoInternet = 3,
        NoAdvertise = 4
    }
}
