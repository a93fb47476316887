namespace Spreadsheets.Stepables
{
    /// <summary>
    /// Work done once a frame while not paused.
    /// </summary>
    public interface IStepable
    {
        bool IsPaused { get; }

        void Step();
    }
}
