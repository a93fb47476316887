using InteractableDescription.Enums;

namespace InteractableDescription.Views
{
    /// <summary>
    /// An item cell whose pop-up also tells where the item is found.
    /// </summary>
    public class ItemObjectFindDescription : ItemObjectDescription
    {
        public override ObjectDescriptionType Type => ObjectDescriptionType.ItemFind;

        /// <summary>
        /// For cells that show a resource by name and sprite rather than by item.
        /// </summary>
        public void SetItem(string name, string sprite)
        {
            _name = name;
        }
    }
}
