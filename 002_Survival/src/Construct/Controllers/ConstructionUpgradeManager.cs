using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Construct.Model;
using Survival.Views.UIView;
using Things.Models;

namespace Construct.Controllers
{
    /// <summary>
    /// The upgrade popup of a built piece, opened with its instance uid: the next upgrade's
    /// ingredients against what the inventory holds; Upgrade takes them and rebuilds the piece one
    /// level up (Builder.ChangeView), and does nothing while any is short.
    /// </summary>
    public class ConstructionUpgradeManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly UIConstructionUpgradePopup _view;
        private readonly Builder _builder;
        private readonly StackContainer _inventory;
        private readonly Items _items;
        private readonly LocalizationManager _localization;
        private readonly OnBack _onBack;

        private string _uid;
        private Construction.Upgrade _upgrade;

        public ConstructionUpgradeManager(UIConstructionUpgradePopup view, Builder builder, StackContainer inventory, Items items,
            LocalizationManager localization, OnBack onBack) : base(view)
        {
            _view = view;
            _builder = builder;
            _inventory = inventory;
            _items = items;
            _localization = localization;
            _onBack = onBack;
        }

        /// <summary>
        /// The current level shows the last upgrade's icon, or the item's own (if any) before any upgrade.
        /// </summary>
        public void Open(string uid)
        {
            _uid = uid;
            var instance = _builder.Find(uid);
            var construction = _builder.GetElement(instance.Element);
            var level = instance.Section.Level;
            _upgrade = construction.Upgrades[level];
            var current = level > 0 ? construction.Upgrades[level - 1].Icon : _items.Get(construction.Uid)?.Icon;
            _view.Show(current, _upgrade.Icon,
                _upgrade.Ingredients.Select(ingredient => ingredient.Item).ToList(),
                _upgrade.Ingredients.Select(ingredient => ingredient.Amount).ToList(),
                _upgrade.Ingredients.Select(ingredient => _inventory.Count(ingredient.Thing)).ToList(),
                _localization.Get(construction.Uid + ".Name"));
        }

        public override void Listen()
        {
            _view.Listen(OnUpgrade, _onBack.Fire);
        }

        private void OnUpgrade()
        {
            if (_upgrade.Ingredients.Any(ingredient => _inventory.Count(ingredient.Thing) < ingredient.Amount))
            {
                return;
            }

            foreach (var ingredient in _upgrade.Ingredients)
            {
                _inventory.Remove(ingredient.Thing, ingredient.Amount);
            }

            _builder.ChangeView(_uid);
            _onBack.Fire();
        }
    }
}
