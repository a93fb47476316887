namespace Spreadsheets.Stepables
{
    /// <summary>
    /// Work done once a frame after every IStepable, while not paused.
    /// </summary>
    public interface ILateStepable
    {
        bool IsPaused { get; }

        void LateStep();
    }
}
