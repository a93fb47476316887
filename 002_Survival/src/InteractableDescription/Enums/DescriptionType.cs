namespace InteractableDescription.Enums
{
    /// <summary>
    /// Kind of pop-up view a manager fills.
    /// </summary>
    public enum DescriptionType
    {
        Link,
        Simple,
        Quest
    }
}
