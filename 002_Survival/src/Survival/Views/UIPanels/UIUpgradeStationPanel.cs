/*
 * Panel for upgrading a station, with back and upgrade buttons. Show fills the name and both
 * description panels and lists the upgrade ingredients against the container's counts.
 * ShowPowerUps and HidePowerUps switch between the power-up view with description panel 1 and
 * description panel 2 alone. ShowBonuses fills the light bonuses panel with before and after
 * levels.
 */
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Controllers;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels.NewStations;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIUpgradeStationPanel : AbstractPanel
    {
        [SerializeField] private Text _name;
        [SerializeField] private DescriptionPanel _description1;
        [SerializeField] private DescriptionPanel _description2;
        [SerializeField] private UIUpgradableResultSlot[] _slots;
        [SerializeField] private UISimpleButton _back;
        [SerializeField] private UISimpleButton _upgrade;
        [SerializeField] private BonusesPanel _bonuses;
        [SerializeField] private PowerUpsStatusPanel _powerUps;
        [SerializeField] private BonusesPanelLight _bonusesLight;

        public void Listen(System.Action onBack, System.Action onUpgrade)
        {
            _back.Listen(onBack);
            _upgrade.Listen(onUpgrade);
        }

        public override void Unlisten()
        {
            _back.Unlisten();
            _upgrade.Unlisten();
            base.Unlisten();
        }

        /// <summary>
        /// Both description panels get identical data. Which one the player sees depends on the
        /// last ShowPowerUps or HidePowerUps call.
        /// </summary>
        public void Show(string name, string level, string description, string icon, Things.Models.Ingredient[] ingredients, StackContainer container)
        {
            _name.text = name;
            _description1.Set(level, icon, description);
            _description2.Set(level, icon, description);
            SetPanel(ingredients, container);
        }

        public void ShowBonuses(string levelBefore, string levelAfter, Bonus[] bonuses)
        {
            _bonusesLight.Set(levelBefore, levelAfter, bonuses);
        }

        private void SetBonuses(Bonus[] bonuses)
        {
            if (bonuses == null)
            {
                _bonuses.Reset();
                return;
            }

            _bonuses.SetBonuses(bonuses);
        }

        public void HidePowerUps()
        {
            _powerUps.Deactivate();
            _description1.Deactivate();
            _description2.Activate();
        }

        /// <summary>
        /// Unlike the storage panel, the video flag is always false here, and separate before and
        /// after texts are passed.
        /// </summary>
        public void ShowPowerUps(int level, string bonusBefore, string bonusAfter, string icon, string textBefore, 
            string textAfter)
        {
            _powerUps.Activate();
            _powerUps.Initialize(bonusBefore, bonusAfter, level);
            _powerUps.Initialize(icon, false, textBefore, textAfter);
            _description1.Activate();
            _description2.Deactivate();
        }

        /// <summary>
        /// Hides all slots, then fills the first ingredients.Length slots, each with the required
        /// amount and the owned count from the container. Ingredients must not outnumber slots.
        /// </summary>
        private void SetPanel(Things.Models.Ingredient[] ingredients, StackContainer container)
        {
            int maxslot = _slots.Length;

            for (int i = 0; i < maxslot; i++)
            {
                _slots[i].Deactivate();
            }

            maxslot = ingredients.Length;

            for (int i = 0; i < maxslot; i++)
            {
                _slots[i].Activate();
                int count = container.Count(ingredients[i].Thing);
                int needs = ingredients[i].Amount;
                _slots[i].Set(ingredients[i].Item, needs, false, count);
            }
        }

        /// <summary>
        /// Every frame, replaces the name with a fixed literal only when it exactly matches another
        /// fixed literal.
        /// </summary>
        private void Update()
        {
            if (_name.text == "雨сatcher")
            {
                _name.text = "雨水";
            }
        }
    }
}
