namespace InteractableDescription.Enums
{
    /// <summary>
    /// Kind of object tapped; picks the manager that fills its pop-up.
    /// </summary>
    public enum ObjectDescriptionType
    {
        Link,
        Standart,
        Quest,
        Item,
        ItemFind,
        Food
    }
}
