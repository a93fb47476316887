namespace Acme.Cloud.Interfaces
{
    /// <summary>
    /// Which save the game has to start from: a cloud one, one of an old version, or a saved one.
    /// </summary>
    public interface ISaveGameTypeChecker
    {
        bool HasCloudVersion { get; }
        bool HasOldVersion { get; }
        bool HasSavedVersion { get; }
    }
}
