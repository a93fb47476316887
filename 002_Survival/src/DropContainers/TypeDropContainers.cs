namespace DropContainers
{
    /// <summary>
    /// Kind of a crate; each name equals the Uid of its DropContainerModel in the DropContainers
    /// asset.
    /// </summary>
    public enum TypeDropContainers
    {
        Open,
        Close,
        Close2,
        Main,
        Enemy,
        ChristmasGiftbox1,
        ChristmasGiftbox2,
        ChristmasGiftbox3,
        ChristmasGiftbox4,
        Support_Item,
        Superbox,
    }
}
