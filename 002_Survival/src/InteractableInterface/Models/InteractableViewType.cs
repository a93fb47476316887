namespace InteractableInterface.Models
{
    /// <summary>
    /// Shape of the highlight frame.
    /// </summary>
    public enum InteractableViewType
    {
        Square,
        Circle
    }
}
