namespace InteractableInterface.Models
{
    /// <summary>
    /// Direction the pointing hand is forced to; None lets the selecter pick it from the screen side.
    /// </summary>
    public enum InteractableHandForcedDirection
    {
        None,
        Left,
        Right,
        Up,
        Down,
        FromParentCenter
    }
}
