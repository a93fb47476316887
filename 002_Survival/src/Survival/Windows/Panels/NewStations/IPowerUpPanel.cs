namespace Survival.Windows.Panels.NewStations
{
    /// <summary>
    /// A panel showing a station's bonus before and after the next level.
    /// </summary>
    public interface IPowerUpPanel
    {
        void Initialize(string bonusBefore, string bonusAfter, int currentLevel);
    }
}
