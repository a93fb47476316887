/*
 * Controller for the "swim to island" popup, which starts a boat trip. SetIslandManager must be
 * called before SetDescription or swimming, because both read the island through it. SetParameters
 * and SetDescription fill cost, header, icon and trophy items. Swimming first checks the island's
 * IsNorm state. It then compares current Hunger and Thirst with the trip cost, opening the
 * NeedWaterFood popup when either is short. Otherwise it fires a TryRemoveStatus request whose
 * OnEnough callback does the real departure: closes the popup, destroys every enemy manager,
 * lowers Hunger and Thirst by the cost, marks the island model InMoving, and starts the move for
 * cost.Time.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using DropContainers.Resource;
using ItemsPurchase.Signals;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Islands.Data;
using Survival.Islands.ResOnIsland.Model;
using Survival.Islands.View.Windows.View;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Survival.Windows.Panels;
using UnityEngine;
using static ItemsPurchase.ItemsPurchaseManager;

namespace Survival.Islands.View.Windows.Managers
{
    public class SwimToIslandWindowManager : AbstractWindowManager, IPopUp
    {
        private readonly SwimToIslandWindow _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localizationManager;
        private readonly DropContainers.Resource.DropContainers _dropContainers;
        private readonly IslandPrefabs _islands;
        private readonly EnemyFabric _enemyFabric;
        private readonly IslandRequired _islandRequired;
        private readonly ICharacteristicManager _characteristicsManager;
        private readonly TryRemoveStatus _removeStatus;
        private readonly HudControlsManager _hudControlsManager;
        private readonly ResOnIslandData _resOnIslandData;
        private readonly IslandsEnvironmentObjects _islandsEnvironmentObjects;
        /// <summary>
        /// Set through SetIslandManager rather than the constructor, so it is null until that call.
        /// </summary>
        private IslandManager _island;

        /// <summary>
        /// Open signal for the water/food popup, created once from the WindowsController.
        /// </summary>
        private OpenSignal<NeedWaterFoodWindowManager, NeedWaterFoodWindowManager.Model> _needWaterWindowManager;
        public SwimToIslandWindowManager(SwimToIslandWindow view, OnBack onBack, LocalizationManager localizationManager, IslandPrefabs islands, EnemyFabric enemyFabric, IslandRequired islandRequired, ICharacteristicManager characteristicsManager, DropContainers.Resource.DropContainers dropContainers, TryRemoveStatus removeStatus, HudControlsManager hudControlsManager, ResOnIslandData resOnIslandData, IslandsEnvironmentObjects islandsEnvironmentObjects, WindowsController windows) : base(view)
        {
            _needWaterWindowManager = windows.Window<NeedWaterFoodWindowManager, NeedWaterFoodWindowManager.Model>();
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _dropContainers = dropContainers;
            _islands = islands;
            _enemyFabric = enemyFabric;
            _islandRequired = islandRequired;
            _characteristicsManager = characteristicsManager;
            _removeStatus = removeStatus;
            
            _hudControlsManager = hudControlsManager;
            _resOnIslandData = resOnIslandData;
            _islandsEnvironmentObjects = islandsEnvironmentObjects;
        }

        public override void Show()
        {
            base.Show();
            // Opening this popup turns off the flashing highlight on the HUD map button.
            _hudControlsManager.HideMapButtonFlash();
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnSwim);
        }
        
        private void OnClose()
        {
            _onBack.Fire();
        }

        public void SetIslandManager(IslandManager island)
        {
            _island = island;
        }
        
        /// <summary>
        /// Only forwards the cost model to the view, which shows water, food and time.
        /// </summary>
        public void SetParameters(IslandRequiredModel.CostModel cost)
        {
            _view.SetCost(cost);
        }
        
        /// <summary>
        /// desc is a key in the "Islands" localization table. The trophies are the items the
        /// resource data lists for display for this island's uid.
        /// </summary>
        public void SetDescription(string desc)
        {
            var model = _island.GetModel();
            var description = _localizationManager.Get("Islands", desc);
            _view.SetHeader(description);
            _view.SetIcon(_islands.GetPicture(model.IslandType));
            var res = _resOnIslandData.GetShowInWindowResForIsland(model.Index.GetUid());

            var items = _islands.GetItems(res);

            _view.SetTrophies(items);
        }

        /// <summary>
        /// Does nothing when the island reports it is not IsNorm.
        /// </summary>
        private void OnSwim()
        {
            if (!_island.IsNorm())
            {
                return;
            }
            var model = _island.GetModel();
            var cost = _islandRequired.GetCost(model.Index);
            // Short of food or water, the popup leads to the station that makes it.
            var needFood = _characteristicsManager.GetCharacteristic("Hunger").Value < cost.Food;
            var needWater = _characteristicsManager.GetCharacteristic("Thirst").Value < cost.Water;
            if (needFood || needWater)
            {
                _needWaterWindowManager.Fire(new NeedWaterFoodWindowManager.Model {CloseParent = OnClose, NeedFood = needFood, NeedWater = needWater});
                return;
            }

            // HValue and TValue carry the food and water amounts. Departure happens only when
            // TryRemoveStatus invokes OnEnough.
            var w = new StatusData
            {
                HValue = cost.Food,
                TValue = cost.Water,
                OnEnough = (()=>
            {
                OnStatusesEnough(model, cost);
            }),
                Placement = "buy.ingridients.swimToIsland"
            };
            _removeStatus.Fire(w);
        }

        /// <summary>
        /// Closes the popup first, then clears enemies and pays the cost. InMoving is set on the
        /// model before MovingToIsland starts the timed trip.
        /// </summary>
        private void OnStatusesEnough(IslandModel model, IslandRequiredModel.CostModel cost)
        {
            OnClose();
            
            // Destroys every manager the enemy factory reports, leaving no active enemies during
            // the trip.
            foreach (var enemy in _enemyFabric.GetManagers())
            {
                enemy.Value.Destroy();
            }

            // The trip costs cost.Food of Hunger and cost.Water of Thirst.
            var changesData = new ChangesData(Survival.Scales.DataBase.EffectType.down, int.MinValue, cost.Food, string.Empty);

            _characteristicsManager.Change("Hunger", changesData);
            _characteristicsManager.Change("Thirst", new ChangesData(Survival.Scales.DataBase.EffectType.down, int.MinValue, cost.Water, string.Empty));
         
            model.InMoving = true;
            _island.MovingToIsland(cost.Time);
        }

        private void AddItem(Dictionary<string, int> items, string uid, int countUid)
        {
            if (items.ContainsKey(uid))
            {
                var count = items[uid];
                items.Remove(uid);
                items.Add(uid, count + countUid);
            }else
            {
                items.Add(uid, countUid);
            }
        }
    }
}
