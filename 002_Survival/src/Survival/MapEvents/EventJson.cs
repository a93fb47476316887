namespace Survival.MapEvents
{
    /// <summary>
    /// Saved form of one EventData: U uid, T end time, S started, R rewards, D price in dublons,
    /// N hunger and thirst required.
    /// </summary>
    [System.Serializable]
    public class EventJson
    {
        public string U;
        public long T;
        public bool S;
        public string[] R;
        public int D;
        public int[] N;
    }
}
