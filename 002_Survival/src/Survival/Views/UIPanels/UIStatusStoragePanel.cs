/*
 * Panel for a status upgrade. Listen wires an upgrade button and a video button and always hides
 * the paid-version cure button. Show fills the name and both description panels with the same
 * data, and ShowPowerUps and HidePowerUps decide which description panel is visible. ShowPanel
 * lists the upgrade ingredients against the owned counts, and HidePanel swaps the upgrade area for
 * the max-level label.
 */
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Controllers;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels.NewStations;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIStatusStoragePanel : AbstractPanel
    {
        [SerializeField] private Text _name;
        [SerializeField] private DescriptionPanel _description1;
        [SerializeField] private DescriptionPanel _description2;
        [SerializeField] private UIUpgradableResultSlot[] _slots;
        [SerializeField] private UISimpleButton _upgrade;
        [SerializeField] private PowerUpsStatusPanel _powerUps;
        [SerializeField] private Text _maxLevel;
        [SerializeField] private GameObject _upgradePanel;

        [Header("Инфо-панелька")] [SerializeField]
        private Text _statusText;

        [SerializeField] private Image _statusImage;
        [SerializeField] private Text _statusValue;
        [SerializeField] private UISimpleButton _statusVideo;
        [SerializeField] private ButtonWithWaitTimer _cureButtonForPaidVersion;

        /// <summary>
        /// Shows the video button and hides the paid cure button. SetStatusInfo can later hide the
        /// video button again.
        /// </summary>
        public void Listen(System.Action onUpgrade, System.Action onVideoHealth)
        {
            _upgrade.Listen(onUpgrade);
            _cureButtonForPaidVersion.gameObject.SetActive(false);
            _statusVideo.gameObject.SetActive(true);
            _statusVideo.Listen(onVideoHealth);
        }

        public override void Unlisten()
        {
            _upgrade.Unlisten();
            _statusVideo.Unlisten();
            base.Unlisten();
        }

        public void Show(string name, string level, string description, string icon)
        {
            _name.text = name;
            _description1.Set(level, icon, description);
            _description2.Set(level, icon, description);
        }

        /// <summary>
        /// Passes the same text as both text arguments of the second Initialize call. Description
        /// panel 1 shows with power-ups, and panel 2 shows without them.
        /// </summary>
        public void ShowPowerUps(int level, string bonusBefore, string bonusAfter, string icon, string text,
            bool forVideo)
        {
            _powerUps.Activate();
            _powerUps.Initialize(bonusBefore, bonusAfter, level);
            _powerUps.Initialize(icon, forVideo, text, text);
            _description1.Activate();
            _description2.Deactivate();
        }

        public void HidePowerUps()
        {
            _powerUps.Deactivate();
            _description1.Deactivate();
            _description2.Activate();
        }

        public void ShowPanel(Ingredient[] ingredients, StackContainer container)
        {
            SetPanel(ingredients, container);
            _maxLevel.Deactivate();
            _upgradePanel.SetActive(true);
        }

        public void HidePanel()
        {
            _maxLevel.Activate();
            _upgradePanel.SetActive(false);
        }

        /// <summary>
        /// Sets the info strip icon and texts, and shows the video button only when isVideoButton
        /// is true.
        /// </summary>
        public void SetStatusInfo(string value, string icon, string status, bool isVideoButton)
        {
            _statusImage.SetSprite(icon);
            _statusValue.text = value;
            _statusText.text = status;

            _statusVideo.gameObject.SetActive(isVideoButton);
        }

        /// <summary>
        /// Deactivates every slot, then fills one slot per ingredient in order. More ingredients
        /// than slots would index past the array, and fewer leave the extra slots hidden.
        /// </summary>
        private void SetPanel(Ingredient[] ingredients, StackContainer container)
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
    }
}
