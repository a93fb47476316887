using Acme.Localization.Controllers;
using InteractableDescription.Enums;

namespace InteractableDescription.Managers
{
    /// <summary>
    /// Item cells of recipes and containers: the text also tells where the item is found ("Find").
    /// </summary>
    public class ItemFindDescriptionManager : ItemDescriptionManager
    {
        public ItemFindDescriptionManager(LocalizationManager localization) : base(localization)
        {
        }

        public override ObjectDescriptionType Type => ObjectDescriptionType.ItemFind;

        protected override string GetText(string uid) =>
            base.GetText(uid) + "\n" + _localization.Get(uid, "Find", true);
    }
}
