using InteractableDescription.Enums;
using UnityEngine;

namespace InteractableDescription.Views
{
    /// <summary>
    /// Title and text of a link tapped inside another description.
    /// </summary>
    public class LinkDescription : BaseDescription
    {
        public override DescriptionType Type => DescriptionType.Link;

        public void Init(string title, string text, Transform target)
        {
            Fill(title, text, target);
        }
    }
}
