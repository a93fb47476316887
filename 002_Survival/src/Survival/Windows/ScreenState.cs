namespace Survival.Windows
{
    /// <summary>
    /// What the screen shows, as announced by ScreenStateChange; play (Viewport, also named Game
    /// and Gameplay by its readers) until one is announced.
    /// </summary>
    public enum ScreenState
    {
        Viewport,
        None,
        Map,
        Backpack,
        Game = Viewport,
        Gameplay = Viewport
    }
}
