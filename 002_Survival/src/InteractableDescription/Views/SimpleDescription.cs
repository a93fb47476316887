using InteractableDescription.Enums;
using UnityEngine;

namespace InteractableDescription.Views
{
    /// <summary>
    /// Title and text over the tapped object.
    /// </summary>
    public class SimpleDescription : BaseDescription
    {
        public override DescriptionType Type => DescriptionType.Simple;

        public void Init(string title, string text, RectTransform target)
        {
            Fill(title, text, target);
        }
    }
}
