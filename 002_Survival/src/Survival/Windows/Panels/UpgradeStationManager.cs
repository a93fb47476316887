/*
 * Drives the upgrade panel for crafting stations. Attach caches the current station from
 * StationManager, so it must run before Listen. Listen binds the back and upgrade buttons and
 * calls Show. Show renders the level, next level, description, ingredients and the current versus
 * next time-coefficient bonuses. An upgrade goes through TryRemoveItems. When it succeeds, the
 * ingredients are removed, "Level" is incremented, "ProcessCount" is reset, analytics are
 * reported, and the crafting window is reopened.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers.Controllers;
using ItemsPurchase.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.UIPanels;
using Survival.Windows.Panels.NewStations;
using System.Linq;
using System.Text;
using UnityEngine;
using Survival.Widgets;
using Acme.Helpers;
using Survival.Signals;
using Adrvertise;
using Things.Models;

namespace Survival.Windows.Panels
{
    public class UpgradeStationManager : ICrafting, IPanel
    {
        public class Transitions
        {
            public readonly OpenSignal<CraftUpgradableManager, CraftUpgradableManager.Data> Craft;
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window)
            {
                Craft = window.Window<CraftUpgradableManager, CraftUpgradableManager.Data>();
                Alert = window.Window<AlertPopupManager, string>();
            }
        }

        private readonly UIUpgradeStationPanel _view;
        private readonly StationManager _stationManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly Transitions _transitions;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly Items _items;
        private readonly StackContainer _container;
        private readonly TryRemoveItems _removeItems;

        private StationInstance _instance;

        private int _currentLevel;
        
        public UpgradeStationManager
        (
            UIUpgradeStationPanel view,
            Transitions transitions,
            OnBack onBack,
            LocalizationManager localization, 
            Items items, 
            StackContainer container,
            StationManager stationManager,
            TryRemoveItems removeItems,
            AnalyticsRaft analyticsRaft
        )
        {
            _view = view;
            _stationManager = stationManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transitions;
            _onBack = onBack;
            _localization = localization;
            _items = items;
            _container = container;
            _removeItems = removeItems;
        }

        public string Uid => "UprgadeStation";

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
            _view.Listen(OnBack, OnUpgrade);
            Show();
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// The level is clamped to the last upgrade index, so Upgrades can always be indexed. For
        /// example, with 3 upgrades and a stored level of 3, index 2 is used and the labels show
        /// levels 3 and 4.
        /// </summary>
        private void Show()
        {
            string header = _localization.Get(_instance.Name + ".Name");
            _currentLevel = (int)_instance.Data.First(d => d.Key.Equals("Level")).Value;
            if (_currentLevel >= _instance.Upgrades.Length) _currentLevel = _instance.Upgrades.Length-1;
            
            string level = string.Format(_localization.Get("Crafting.Level"), _currentLevel + 1);
            string nextLevel = string.Format(_localization.Get("Crafting.Level"), _currentLevel + 2);
            string description = _localization.Get(_instance.Name + ".Description");
            string icon = _items.Get(_instance.Name).Icon;
            
            Ingredient[] ingredients = _instance.Upgrades[_currentLevel].Ingredients;

            // The current bonus is the previous upgrade's TimeCoef, or 0 at level 0. The next
            // bonus is the current upgrade's TimeCoef. For example, at level 2 the pair is
            // Upgrades[1] and Upgrades[2].
            Bonus bar = new Bonus(_localization.Get("Stations.Bonus"), _currentLevel != 0 ? GetTimeBonus(_currentLevel-1) : 0);
            Bonus new_bar = new Bonus(_localization.Get("Stations.Bonus"),GetTimeBonus(_currentLevel));
            Bonus[] bonuses = new[]
            {
                bar, new_bar
            };

            _view.Show
            (
                header, 
                level, 
                description, 
                icon,
                ingredients,
                _container
            );

            _view.ShowBonuses(level,nextLevel,bonuses);
        }

        /// <summary>
        /// Takes the last recipe whose Level equals level + 1 and returns its first result amount
        /// and its duration as text. If no recipe matches, it retries with the level below.
        /// </summary>
        private BonusData GetBonus(int level)
        {
            StationRecipe recipe = _instance.Recipes.LastOrDefault(r => r.Level == level + 1);
            if (recipe != null)
            {
                string count = recipe.Result[0].Amount.ToString();
                string text = FromSecondToText(recipe.Duration);
                return new BonusData {Count = count, Text = text};
            }
            return GetBonus(level - 1);
        }

        private int GetTimeBonus(int level)
        {
            return _instance.Upgrades[level].TimeCoef;
        }

        /// <summary>
        /// Splits seconds into days, hours, minutes and seconds after the localized "Time.For"
        /// prefix, leaving out zero units. For example, 3725 gives 1 hour, 2 minutes and 5 seconds.
        /// An input of 0 returns only the prefix.
        /// </summary>
        private string FromSecondToText(int seconds)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(_localization.Get("Time.For"));

            int days = seconds / 86400;
            if (days > 0)
            {
                stringBuilder.AppendFormat(" {0} {1}", days, _localization.Get("Time.D"));
                seconds -= days * 86400;
            }

            int hours = seconds / 3600;
            if (hours > 0)
            {
                stringBuilder.AppendFormat(" {0} {1}", hours, _localization.Get("Time.H"));
                seconds -= hours * 3600;
            }

            int minutes = seconds / 60;
            if (minutes > 0)
            {
                stringBuilder.AppendFormat(" {0} {1}", minutes, _localization.Get("Time.M"));
                seconds -= minutes * 60;
            }

            if(seconds > 0)
            {
                stringBuilder.AppendFormat(" {0} {1}", seconds, _localization.Get("Time.S"));
            }
            

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Fires the back signal, then opens the crafting window for the "StationUpgradable"
        /// station.
        /// </summary>
        private void OnBack()
        {
            _onBack.Fire();
            _transitions.Craft.Fire(new CraftUpgradableManager.Data {StationUid = "StationUpgradable"});
        }

        private void OnUpgrade()
        {
            // This compares the stored level, not the clamped one, so a fully upgraded station
            // ignores the button.
            if (_instance.Data.First(d => d.Key.Equals("Level")).Value >= _instance.Upgrades.Length) return;
            RemoveIngredients();
        }

        /// <summary>
        /// Unlike the status-storage request, this one carries no dublon price and its placement
        /// tag has no station name.
        /// </summary>
        private void RemoveIngredients()
        {
            var ingredientData = new ItemsPurchase.ItemsPurchaseManager.IngredientData()
            {
                Ingredients = _instance.Upgrades[_currentLevel].Ingredients,
                OnEnough = OnEnoughIngredients,
                Placement = "buy.ingridients.upgrade"
            };

            _removeItems.Fire(ingredientData);
        }

        /// <summary>
        /// Removes the ingredients of the upgrade index captured by the last Show. It then levels
        /// up and navigates back instead of re-rendering this panel.
        /// </summary>
        private void OnEnoughIngredients()
        {
            foreach (Ingredient ingredient in _instance.Upgrades[_currentLevel].Ingredients)
            {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }
            LevelUp();
            OnBack();
        }

        /// <summary>
        /// The process counter restarts at 0 for the new level. Analytics receive the new stored
        /// level plus one, which matches the one-based level shown to the player.
        /// </summary>
        private void LevelUp()
        {
            _instance.Data.First(d => d.Key.Equals("Level")).Value++;
            _instance.Data.First(d => d.Key.Equals("ProcessCount")).Value = 0;

            long buildingLevel = _instance.Data.First(d => d.Key.Equals("Level")).Value;
            _analyticsRaft.OnBuildingUpgrade(_instance.Name, (int)buildingLevel + 1);
        }


        private class BonusData
        {
            public string Count;
            public string Text;
        }
    }
}
