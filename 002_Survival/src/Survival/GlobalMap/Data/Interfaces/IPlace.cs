namespace Survival.GlobalMap.Data.Interfaces
{
    /// <summary>
    /// A place on the world map that can be open and has been visited a number of times.
    /// </summary>
    public interface IPlace
    {
        bool Open { get; }
        int VisitCount { get; }
        void Unlock();
    }
}
