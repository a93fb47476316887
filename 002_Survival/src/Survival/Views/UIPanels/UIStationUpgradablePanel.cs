/*
 * Station panel for an upgradable station. It wires callbacks for the recipe result, the
 * production slots and the upgrade bar, and shows one of three states: a chosen recipe, the recipe
 * picker, or an "open new slot" prompt. Slot-level calls take a slot index and are forwarded to
 * the progress display, and upgrade level and progress go to the upgradable display. A premium
 * view can replace the main panel completely.
 */
using Acme.Helpers;
using Acme.Utils;
using Containers.Controllers;
using Other.UISupport;
using Save;
using Survival.Models;
using Survival.Scales.DataBase;
using Survival.Views.HintStatus;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UIStations.UpgradablePanel;
using System;
using System.Collections.Generic;
using Survival.Windows.Panels.NewStations;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIStationUpgradablePanel : UIStationAbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _gridOutput;
        [SerializeField] private Text _duration;
        [SerializeField] private UIUpgradableResultDisplay _resultDisplay;
        [SerializeField] private UIBonfireProgressContainerDisplay _progressDisplay;
        [SerializeField] private GameObject _choiseRecipe;
        [SerializeField] private GameObject _openNewSlot;
        [SerializeField] private Text _resultText;
        [SerializeField] private Text _buttonText;
        [SerializeField] private UIUpgradableDisplay _uiUpgradableDisplay;
        [SerializeField] private BonusesPanel _bonuses;
        [SerializeField] private Text _level;

        [Header("Premium")] [SerializeField] private GameObject _mainPanel;
        [SerializeField] private GameObject _premiumPanel;
        [SerializeField] private UISimpleButton _premium;
        [SerializeField] private Text _itemName;
        [SerializeField] private Text _panelDescription;
        [SerializeField] private Image _itemIcon;
        
        /// <summary>
        /// Calls the base Listen with no-op callbacks and a null argument, then attaches the real
        /// callbacks to each sub-display. It sets the level text and turns off the dublon icon.
        /// Passing no bonuses resets the bonuses panel.
        /// </summary>
        public void Listen(
            string name, 
            Action<int> onCollect,
            Action onBack, 
            Action onCook, 
            Action<int> onBuy,
            Action<int> onFirstBuy, 
            Action<int> onSpeedUp,
            Action onUpgradeEnabled, 
            Action onUpgradeDisabled,
            String level,
            Action onPremium,
            Bonus[] bonuses = null)
        {
            Listen(name, () => { }, null, () => { });
            _uiUpgradableDisplay.Listen(onUpgradeEnabled, onUpgradeDisabled);
            _resultDisplay.Listen(onBack, onCook);
            _progressDisplay.Listen(onBuy, onCollect, onSpeedUp, onFirstBuy);
            _level.text = level;
            _progressDisplay.SetDublonIcon(false);
            
            _premium.Listen(onPremium);
            SetBonuses(bonuses);
        }

        /// <summary>
        /// Releases the sub-displays and the premium button before the base class does its own
        /// unlisten.
        /// </summary>
        public override void Unlisten()
        {
            _resultDisplay.Unlisten();
            _progressDisplay.Unlisten();
            _uiUpgradableDisplay.Unlisten();
            _premium.Unlisten();
            base.Unlisten();
        }

        /// <summary>
        /// Adds the "Output" container after the base registration. It uses the input cell prefab
        /// with the output grid.
        /// </summary>
        public override void ContainerRegister()
        {
            base.ContainerRegister();
            _containers.Add("Output", new Container(_cellInputPrefab, _gridOutput));
        }

        /// <summary>
        /// Swaps the main panel for the premium panel and fills it with the item name, icon and
        /// description. HidePremiumPanel swaps them back.
        /// </summary>
        public void ShowPremiumPanel(String itemName, String itemIcon, String panelDescription)
        {
            D.Plain("ShowPremiumPanel").Green.Log();
            _premiumPanel.Activate();
            _mainPanel.Deactivate();
            _itemName.text = itemName;
            _itemIcon.SetSprite(itemIcon);
            _panelDescription.text = panelDescription;
        }

        public void HidePremiumPanel()
        {
            D.Plain("HidePremiumPanel").Green.Log();
            _premiumPanel.Deactivate();
            _mainPanel.Activate();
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

        public void ShowHint(int index, string text, string icon)
        {
            _progressDisplay.ShowHint(index, text, icon);
        }

        /// <summary>
        /// Enters the chosen-recipe state by showing the result display and bonuses and hiding the
        /// picker and new-slot prompt. The timer in seconds becomes the duration text.
        /// </summary>
        public void SetRecipe(StationRecipe recipe, StackContainer container, string buttonText, int timer,
            List<WindowView> effects)
        {
            _resultDisplay.Activate();
            _choiseRecipe.Deactivate();
            _openNewSlot.Deactivate();
            _bonuses.Activate();

            _duration.text = GetTime(timer);

            _resultDisplay.SetRecipe(recipe, container, effects);

            _bonuses.Activate();

            _buttonText.text = buttonText;
        }

        private string GetTime(int time)
        {
            return TimeUtil.GetHMSFromSecons(time);
        }

        /// <summary>
        /// Enters the recipe-picker state. Result display, new-slot prompt and bonuses are hidden.
        /// </summary>
        public void ResetRecipe()
        {
            _resultDisplay.Deactivate();
            _openNewSlot.Deactivate();
            _choiseRecipe.Activate();

            _bonuses.Deactivate();
        }

        /// <summary>
        /// Enters the "open new slot" state, with everything else, bonuses included, hidden.
        /// </summary>
        public void ShowOpenNewSlot()
        {
            _resultDisplay.Deactivate();
            _openNewSlot.Activate();

            _bonuses.Deactivate();
            _choiseRecipe.Deactivate();
            _bonuses.Deactivate();
        }

        public void SetTimer(int index, int time)
        {
            _progressDisplay.SetTimer(index, time);
        }

        public void ResetItem(int index)
        {
            _progressDisplay.ResetItem(index);
        }

        public void SetItem(int index, Item sprite, int count, string buttonText)
        {
            _progressDisplay.SetItem(index, sprite, count, buttonText);
        }

        public void RefreshSlot(int index, int condition)
        {
            _progressDisplay.SetSlot(index, condition);
        }

        public void SetCostBuyCells(int buyCost, bool firstBuy)
        {
            _progressDisplay.SetCostBuyCells(buyCost, firstBuy);
        }

        public void SetBlink(int index, bool cond)
        {
            _progressDisplay.SetBlink(index, cond);
        }

        public void SetMaxLevel()
        {
            _uiUpgradableDisplay.SetMaxLevel();
        }

        public void SetLevel(string prev, string next)
        {
            _uiUpgradableDisplay.SetLevel(prev, next);
        }

        public void SetProgress(float normalized)
        {
            _uiUpgradableDisplay.SetProgress(normalized);
        }

        /// <summary>
        /// Index and flag are passed straight through to the progress display's Activate.
        /// </summary>
        public void ActivateSlot(int index, bool cond)
        {
            _progressDisplay.Activate(index, cond);
        }

        public void FocusButton(bool flashing)
        {
            _resultDisplay.FocusButton(flashing);
        }
    }
}
