namespace Construct.Intereface
{
    /// <summary>
    /// A part of a raft piece that must react when the piece is demolished.
    /// </summary>
    public interface IDestroyable
    {
        void OnDestroyed();
    }
}
