using InteractableDescription.Enums;
using InteractableDescription.Test;

namespace InteractableDescription.Views
{
    /// <summary>
    /// The object behind a tapped text link: its name is the link id.
    /// </summary>
    public class LinkObjectDescription : BaseObjectDescription
    {
        public override ObjectDescriptionType Type => ObjectDescriptionType.Link;

        /// <summary>
        /// Asks for the link's pop-up; the owning description stays the parent of this object.
        /// </summary>
        public void Show(string linkId, BaseDescription description)
        {
            _name = linkId;
            OnPointerClick(null);
        }
    }
}
