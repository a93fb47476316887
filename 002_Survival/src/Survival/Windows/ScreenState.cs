namespace Survival.Windows
{
    /// <summary>
    /// What the screen shows, as announced by ScreenStateChange; play (Game) until one is announced.
    /// </summary>
    public enum ScreenState
    {
        Game,
        None,
        Gameplay,
        Viewport,
        Map,
        Backpack
    }
}
