namespace Survival.GlobalMap.Data
{
    /// <summary>
    /// An anchor trip as the map draws it: from Start to End, Progress running from 0 to 1.
    /// Start == End with Progress 0 means the player stands at that anchor.
    /// </summary>
    public class TripModel
    {
        public int Start;
        public int End;
        public float Progress;

        public TripModel(int start, int end, float progress)
        {
            Start = start;
            End = end;
            Progress = progress;
        }

        public override string ToString()
        {
            return $"from {Start} to {End} at {Progress:0.00}";
        }
    }
}
