namespace Construct.Model
{
    /// <summary>
    /// A cell on the building grid: X and Y across the raft in half cells, Z the storey.
    /// </summary>
    public struct Location
    {
        public int X;
        public int Y;
        public int Z;

        public Location(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Location operator +(Location a, Location b) => new Location(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Location operator -(Location a, Location b) => new Location(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Location operator *(Location a, int k) => new Location(a.X * k, a.Y * k, a.Z * k);

        public override string ToString() => "(" + X + ", " + Y + ", " + Z + ")";
    }
}
