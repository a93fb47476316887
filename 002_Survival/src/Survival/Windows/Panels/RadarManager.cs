/*
 * Drives the Radar research panel. Attach takes the StationManager's current station, so it must
 * run before Listen, which wires the research button and draws the first region still to discover
 * with that region's ingredients. A research request goes through TryRemoveItems. When the
 * ingredients are enough, OnEnough spends them from the container, opens the region and redraws
 * the panel.
 */
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Containers.Controllers;
using ItemsPurchase.Signals;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Models;
using Survival.Views.UIPanels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The Radar station in the backpack window: researches the next region of the world map.
    /// The station's recipe of Level n holds the ingredients of region n; once they are paid the
    /// region opens with its anchors.
    /// </summary>
    public class RadarManager : IBackpack, IPanel
    {
        private readonly UIRadarPanel _view;
        private readonly StationManager _stationManager;
        private readonly GlobalMapManager _globalMap;
        private readonly AvailablePlacesManager _places;
        private readonly StackContainer _container;
        private readonly TryRemoveItems _removeItems;
        private readonly LocalizationManager _localization;

        private StationInstance _instance;
        private StationRecipe _research;
        private int _region;

        public RadarManager(UIRadarPanel view, StationManager stationManager, GlobalMapManager globalMap,
            AvailablePlacesManager places, StackContainer container, TryRemoveItems removeItems,
            LocalizationManager localization)
        {
            _view = view;
            _stationManager = stationManager;
            _globalMap = globalMap;
            _places = places;
            _container = container;
            _removeItems = removeItems;
            _localization = localization;
        }

        public string Uid => "Radar";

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
            _view.Listen(OnResearch);
            Show();
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void Show()
        {
            // Takes the first region offered for discovery, or 0 when none is left; for example,
            // if regions 3 and 5 are available, region 3 is chosen and the recipe of Level 3 is
            // looked up.
            _region = _globalMap.GetAvailableToDiscoverRegions().DefaultIfEmpty(0).First();
            // This is null when no recipe has that level; the view then gets no ingredients and
            // the research button does nothing.
            _research = _instance.Recipes.FirstOrDefault(r => r.Level == _region);
            _view.Show(_localization.Get(_instance.Name + ".Name"), _research?.Consume, _container);
        }

        private void OnResearch()
        {
            if (_research == null)
            {
                return;
            }

            // Nothing is spent here: the ingredients are taken only in the OnEnough callback, and
            // the placement string tags this request.
            _removeItems.Fire(new ItemsPurchase.ItemsPurchaseManager.IngredientData
            {
                Ingredients = _research.Consume,
                OnEnough = OnEnough,
                Placement = "buy.ingridients.research"
            });
        }

        private void OnEnough()
        {
            foreach (var ingredient in _research.Consume)
            {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }

            // Show runs again after the region opens, so the panel moves on to the next region
            // left to discover and its recipe.
            _places.OpenRegion(_region);
            Show();
        }
    }
}
