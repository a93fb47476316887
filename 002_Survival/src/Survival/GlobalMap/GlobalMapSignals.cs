namespace Survival.GlobalMap
{
    /// <summary>
    /// Bundles the world map's signals so consumers take one dependency.
    /// </summary>
    public class GlobalMapSignals
    {
        public readonly StartSwim StartSwim;

        public GlobalMapSignals(StartSwim startSwim)
        {
            StartSwim = startSwim;
        }
    }
}
