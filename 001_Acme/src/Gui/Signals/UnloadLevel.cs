using Zenject;

namespace LoadLevelManager.Signals
{
    /// <summary>
    /// Fired when the level is left, so its listeners let go of it.
    /// </summary>
    public class UnloadLevel : Signal<UnloadLevel>
    {
    }
}
