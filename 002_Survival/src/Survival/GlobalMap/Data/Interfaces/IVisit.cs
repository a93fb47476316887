namespace Survival.GlobalMap.Data.Interfaces
{
    /// <summary>
    /// A place that counts visits; Visit returns whether the place is open.
    /// </summary>
    public interface IVisit
    {
        bool Visit();
    }
}
