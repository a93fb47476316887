/*
 * Drives the status-storage station panel for food storage, water storage and the canopy. Attach
 * caches the current station from StationManager, so it must run before Listen. Listen binds the
 * upgrade and video buttons, then calls Show. Show reads the station's "Level" entry, fills the
 * header, maps the station to a player status, and shows either the next upgrade or nothing when
 * the station is maxed. An upgrade request goes through TryRemoveItems with OnEnough as its
 * callback. OnEnough re-checks the container, consumes the ingredients, raises the level and calls
 * Show again.
 */
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers.Controllers;
using DefaultNamespace;
using ItemsPurchase.Signals;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Scales;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using Survival.Views.UIPanels;
using System.Collections.Generic;
using System.Linq;
using Things.Models;
using UnityEngine;
using EffectType = Survival.Scales.DataBase.EffectType;

namespace Survival.Windows.Panels
{
    public class StatusStorageManager : IBackpack, IPanel
    {
        /// <summary>
        /// Holds the open signal for the alert popup, taken from the WindowsController.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
            }
        }

        private readonly UIStatusStoragePanel _view;
        private readonly StationManager _stationManager;
        private readonly HealthRegenerationSettings _healthRegenerationSettings;
        private readonly AdvertiseShow _advertise;
        private readonly AnalyticsManager _analytics;
        private readonly TryRemoveItems _removeItems;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly Transitions _transitions;
        private readonly LocalizationManager _localization;
        private readonly Items _items;
        private readonly StackContainer _container;
        private readonly PlayerStatus _playerStatus;
        private readonly ICharacteristicManager _characteristicsManager;

        /// <summary>
        /// Set in Attach and null until then. Show, OnUpgrade and the level-up steps all read it.
        /// </summary>
        private StationInstance _instance;
        
        /// <summary>
        /// The level captured by the last Show. OnUpgrade and the ingredient helpers use it as the
        /// Upgrades index, so they act on whatever was last displayed.
        /// </summary>
        private int _currentLevel;
        /// <summary>
        /// Set by the station-name switch in Show. For any other station name it keeps its previous
        /// value.
        /// </summary>
        private string _currentStatus;

        public StatusStorageManager
        (
            UIStatusStoragePanel view,
            Transitions transitions,
            LocalizationManager localization,
            Items items,
            StackContainer container,
            PlayerStatus playerStatus,
            StationManager stationManager,
            HealthRegenerationSettings healthRegenerationSettings,
            AdvertiseShow advertise,
            AnalyticsManager analytics,
            TryRemoveItems removeItems,
            StatisticsAdd statisticsAdd,
            ICharacteristicManager characteristicsManager
        )
        {
            _view = view;
            _stationManager = stationManager;
            _healthRegenerationSettings = healthRegenerationSettings;
            _advertise = advertise;
            _analytics = analytics;
            _removeItems = removeItems;
            _statisticsAdd = statisticsAdd;
            _transitions = transitions;
            _localization = localization;
            _items = items;
            _container = container;
            _playerStatus = playerStatus;
            _characteristicsManager = characteristicsManager;
        }
        
        public string Uid => "StatusStorage";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stationManager.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnUpgrade, OnVideoHealth);
            Show();
        }

        private void OnVideoHealth()
        {
            _advertise.ShowVideo("restoring", OnVideoHealthCompleted, "health");
        }

        /// <summary>
        /// Only a successful video result continues. It applies an `up` change to the "Health"
        /// characteristic, built with int.MaxValue and the current regeneration value. It then
        /// sends an analytics event tagged with the health status Uid, adds 1 to the "Canopy.Cure"
        /// statistic, and re-renders the panel.
        /// </summary>
        private void OnVideoHealthCompleted(Result result)
        {
            if (result != Result.Success) return;
            IStatus healthStatus = _playerStatus.Health;
            ChangesData data = new ChangesData(EffectType.up, int.MaxValue, healthStatus.Regenerate, string.Empty);
            _characteristicsManager.Change("Health", data);

            var param = new Dictionary<string, object>();
            param.Add("restoretype", healthStatus.Uid);
            _analytics.Event("player.status.restore", param);

            _statisticsAdd.Fire("Canopy.Cure", 1);

            Show();
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void Show()
        {
            // First throws if the station has no "Level" entry. The stored value is cast to int.
            _currentLevel = (int)_instance.Data.First(d => d.Key.Equals("Level")).Value;
            string header = _localization.Get(_instance.Name + ".Name").ToUpper();
            // The displayed level is one-based. A stored level of 0 shows as level 1.
            string level = string.Format(_localization.Get("Crafting.Level"), _currentLevel + 1);
            string description = _localization.Get(_instance.Name + ".Description");
            string icon = _items.Get(_instance.Name).Icon;

            _view.Show(header, level, description, icon);

            // The header has already been sent with the station's own icon. From here, `icon` is
            // replaced by the status icon used in the status line and the power-up row.
            switch (_instance.Name)
            {
                case "FoodStorage": _currentStatus = "Hunger"; icon = "canned"; break;
                case "WaterStorage": _currentStatus = "Thirst"; icon = "bottle_02"; break;
                case "Canopy": _currentStatus = "Health"; icon = "heart_icon_01"; break;
            }

            string statusTitle = _localization.Get("StatusStorage." + _currentStatus);
            IStatus status = _playerStatus.GetStatus(_currentStatus);
            // For example, a value of 45 with a maximum of 100 renders as "45/100".
            string statusCurrent = string.Format("{0}/{1}", status.Value, status.Maximum);

            // The value is stored in a float before dividing, so the ratio is not truncated by
            // integer division. For example, 60 / 100 gives 0.6. That is below 0.75, so the canopy
            // offers the video heal, provided regeneration is above 0.
            float healthDelete = _playerStatus.Health.Value;
            healthDelete /= _playerStatus.Health.Maximum;
            if (_view == null) return;
            _view.SetStatusInfo(statusCurrent, icon, statusTitle,
                _instance.Name == "Canopy" && healthDelete < 0.75f && _playerStatus.Health.Regenerate>0);

            // Once the stored level reaches the number of upgrades, nothing is left to buy. Both
            // the power-up row and the ingredient panel are hidden.
            if (_currentLevel >= _instance.Upgrades.Length)
            {
                _view.HidePowerUps();
                _view.HidePanel();
                return;
            }

            string timeline;
            string on, after;
            // The canopy compares regeneration amounts at the current and next level. The other
            // stations compare the maximum now with the maximum plus 20, which matches the +20
            // limit that LevelUp applies. For example, 100 becomes "100" and "120".
            if (_instance.Name == "Canopy")
            {
                timeline = _localization.Get("Time.For");
                on = _healthRegenerationSettings.GetAmountRegeneration(_currentLevel).ToString();
                after = _healthRegenerationSettings.GetAmountRegeneration(_currentLevel + 1).ToString();
            }
            else
            {
                timeline = _localization.Get("Status.Max");
                on = status.Maximum.ToString();
                after = (status.Maximum + 20).ToString();
            }
            // The upgrade at index `_currentLevel` is the next one to buy, so its ingredients are
            // listed.
            Ingredient[] ingredients = _instance.Upgrades[_currentLevel].Ingredients;

            _view.ShowPowerUps(_currentLevel + 1, on, after, icon, timeline, _instance.Name == "Canopy");
            _view.ShowPanel(ingredients, _container);
        }

        /// <summary>
        /// Builds a purchase request from the next upgrade's ingredients and dublon price, with a
        /// placement tag that includes the station name. TryRemoveItems receives the request and is
        /// given OnEnough as the callback.
        /// </summary>
        private void OnUpgrade()
        {
            var ingredientData = new ItemsPurchase.ItemsPurchaseManager.IngredientData()
            {
                Ingredients = _instance.Upgrades[_currentLevel].Ingredients,
                OnEnough = OnEnough,
                Placement = "buy.ingridients.upgrade." + _instance.Name,
                Dublons = _instance.Upgrades[_currentLevel].Dublons
            };
            _removeItems.Fire(ingredientData);
        }

        /// <summary>
        /// The container is checked again before anything is removed. The steps run in order:
        /// consume, level up, then Show, so that Show reads the new level. If anything is short,
        /// the "NotEnoughProducts" alert opens instead.
        /// </summary>
        private void OnEnough()
        {
            if (IsEnoughIngredients())
            {
                RemoveIngredients();
                LevelUp();
                Show();
                return;
            }

            _transitions.Alert.Fire("NotEnoughProducts");
        }

        /// <summary>
        /// Stops at the first ingredient whose container count is below the required amount.
        /// </summary>
        private bool IsEnoughIngredients()
        {
            bool isEnough = true;

            foreach (Ingredient ingredient in _instance.Upgrades[_currentLevel].Ingredients)
            {
                if (_container.Count(ingredient.Thing) < ingredient.Amount)
                {
                    isEnough = false;
                    break;
                }
            }
            return isEnough;
        }

        private void RemoveIngredients()
        {
            foreach (Ingredient ingredient in _instance.Upgrades[_currentLevel].Ingredients)
            {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }
        }

        /// <summary>
        /// Increments the stored level, then reads it back. For the health status, regeneration is
        /// set to the settings value for the new level; for example, a level rising from 1 to 2
        /// uses the amount for 2. For any other status, the maximum is raised by 20.
        /// </summary>
        private void LevelUp()
        {
            _instance.Data.First(d => d.Key.Equals("Level")).Value++;

            int level = (int)_instance.Data.First(d => d.Key.Equals("Level")).Value;
            if (_currentStatus == "Health")
                _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(level);
            else
            {
                ChangesData data = new ChangesData(EffectType.maxLimit, 20, 0, string.Empty);
                _characteristicsManager.Change(_currentStatus, data);
            }
        }
    }
}
