namespace Survival.Windows
{
    /// <summary>
    /// What the screen shows, as announced by ScreenStateChange.
    /// </summary>
    public enum ScreenState
    {
        None,
        Game,
        Gameplay,
        Viewport,
        Map,
        Backpack
    }
}
