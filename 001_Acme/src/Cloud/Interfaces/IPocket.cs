namespace Acme.Cloud.Interfaces
{
    /// <summary>
    /// The player's money and purchases that go into a save snapshot.
    /// </summary>
    public interface IPocket
    {
        int Currency { get; }
        bool HasNoAds { get; }
    }
}
