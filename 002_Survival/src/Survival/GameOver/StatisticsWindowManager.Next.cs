namespace Survival.GameOver
{
    public partial class StatisticsWindowManager
    {
        /// <summary>
        /// The Next button: leaves the statistics for the respawn choice.
        /// </summary>
        private void OnNext()
        {
            _transitions.Respawn.Fire();
        }
    }
}
