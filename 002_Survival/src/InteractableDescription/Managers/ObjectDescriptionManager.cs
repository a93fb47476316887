/*
 * Fills a simple description view. The object's name is looked up in the description base for
 * title and text keys, both keys are localized, and the view is anchored at the object's rect.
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
    /// Manager for Simple Description
    /// </summary>
    public class ObjectDescriptionManager : BaseDescriptionManager
    {
        private readonly DescriptionBase _db;
        private readonly LocalizationManager _localization;
        
        public ObjectDescriptionManager(DescriptionBase db,LocalizationManager localization)
        {
            _db = db;
            _localization = localization;
        }
        
        public override ObjectDescriptionType Type => ObjectDescriptionType.Standart;
        public override DescriptionType TypeDescription => DescriptionType.Simple;

        /// <summary>
        /// Both casts are strict. The view must be a SimpleDescription and the object's transform a
        /// RectTransform, or an InvalidCastException is thrown. The object is given the view's
        /// transform and Draw method only after the view is initialised.
        /// </summary>
        public override void Show(BaseObjectDescription obj, BaseDescription description)
        {
            var objData = _db.GetDescription(obj.Name);
            var title = _localization.Get(objData.TitleKey);
            var text = _localization.Get(objData.TextKey);
            ((SimpleDescription)description).Init(title,text, (RectTransform)obj.transform);
            obj.Init(description.transform, description.Draw);
        }
    }
}
