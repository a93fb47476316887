namespace Acme.Cloud.Interfaces
{
    /// <summary>
    /// The player's settings that go into a save snapshot.
    /// </summary>
    public interface IGameSettings
    {
        float Music { get; }
        float Sound { get; }
        string CurrentLanguage { get; }
    }
}
