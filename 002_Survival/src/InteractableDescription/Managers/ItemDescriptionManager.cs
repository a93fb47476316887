/*
 * Fills the simple pop-up for an item and places it at the tapped cell. The title comes from the
 * item's Name entry and the text from GetText, which subclasses extend.
 */
using Acme.Localization.Controllers;
using InteractableDescription.Abstracts;
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
using UnityEngine;

namespace InteractableDescription.Managers
{
    /// <summary>
    /// Item cells: the item uid is the localization section of its "Name" and "Description".
    /// </summary>
    public class ItemDescriptionManager : BaseDescriptionManager
    {
        protected readonly LocalizationManager _localization;

        public ItemDescriptionManager(LocalizationManager localization)
        {
            _localization = localization;
        }

        public override ObjectDescriptionType Type => ObjectDescriptionType.Item;
        public override DescriptionType TypeDescription => DescriptionType.Simple;

        public override void Show(BaseObjectDescription obj, BaseDescription description)
        {
            ((SimpleDescription)description).Init(_localization.Get(obj.Name, "Name"), GetText(obj.Name),
                (RectTransform)obj.transform);
            // Init stores the pop-up transform on the object and calls Draw, which activates the
            // view and starts its lifetime.
            obj.Init(description.transform, description.Draw);
        }

        /// <summary>
        /// Virtual so that the Food and ItemFind managers can append one more localized line.
        /// </summary>
        protected virtual string GetText(string uid) => _localization.Get(uid, "Description");
    }
}
