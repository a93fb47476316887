namespace DefaultNamespace
{
    /// <summary>
    /// The side of a parent rect an Arrow sits on.
    /// </summary>
    public enum Orientation
    {
        Left,
        Right,
        Up,
        Down
    }
}
