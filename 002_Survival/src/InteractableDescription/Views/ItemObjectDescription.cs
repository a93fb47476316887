using InteractableDescription.Enums;
using InteractableDescription.Test;
using Things.Models;

namespace InteractableDescription.Views
{
    /// <summary>
    /// An item cell: tapping shows the item's name and description (name is the item uid).
    /// </summary>
    public class ItemObjectDescription : BaseObjectDescription
    {
        public override ObjectDescriptionType Type => ObjectDescriptionType.Item;

        /// <summary>
        /// Null clears the item, so a tap shows nothing.
        /// </summary>
        public void SetItem(Item item)
        {
            _name = item == null || item.Uid == null ? null : item.Uid.ToString();
        }
    }
}
