using Acme.Localization.Controllers;
using InteractableDescription.Enums;

namespace InteractableDescription.Managers
{
    /// <summary>
    /// Food: the text also tells what eating it restores ("Effect").
    /// </summary>
    public class FoodDescriptionManager : ItemDescriptionManager
    {
        public FoodDescriptionManager(LocalizationManager localization) : base(localization)
        {
        }

        public override ObjectDescriptionType Type => ObjectDescriptionType.Food;

        protected override string GetText(string uid) =>
            base.GetText(uid) + "\n" + _localization.Get(uid, "Effect", true);
    }
}
