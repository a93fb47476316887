using System;
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers;
using Containers.Controllers;
using DefaultNamespace;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The panel of manufacture stations (kind "Manufacture", beside the inventory in the backpack
    /// window): the recipe picker sets the station's recipe, the ingredients go into its input by
    /// the selection, the station produces on the clock (StationManager) while the panel shows the
    /// time left and the progress of the run; a video speeds the run up by the recipe's SpeedUpTime,
    /// collect takes the output into the inventory. The output's interactables are given it.
    /// </summary>
    public class ManufactureManager : IBackpack, IPanel, IStepable
    {
        private readonly UIManufacturePanel _view;
        private readonly StationManager _stationManager;
        private readonly SelectionManager _selection;
        private readonly DragInventoryManagerExtendable _dragInventory;
        private readonly IStorage _inventory;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;
        private readonly AddItem _addItem;
        private readonly LocalizationManager _localization;
        private readonly AdvertiseShow _advertise;
        private StationInstance _instance;

        public ManufactureManager(UIManufacturePanel view, StationManager stationManager, SelectionManager selection,
            DragInventoryManagerExtendable dragInventory, IStorage inventory, StackContainer container, UIDragItem dragItem, AddItem addItem,
            LocalizationManager localization, AdvertiseShow advertise)
        {
            _view = view;
            _stationManager = stationManager;
            _selection = selection;
            _dragInventory = dragInventory;
            _inventory = inventory;
            _container = container;
            _dragItem = dragItem;
            _addItem = addItem;
            _localization = localization;
            _advertise = advertise;
        }

        public string Uid => "Manufacture";

        public bool IsPaused => _instance == null || !_view.gameObject.activeInHierarchy;

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stationManager.Current;
            // Only what the recipes consume can be put in.
            _dragInventory.SetAvailableItems(_instance.Recipes.SelectMany(r => r.Consume).Select(c => c.Item).ToArray());
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            var title = _localization.Get("Station.Manufacture", _instance.Name);
            _view.Listen(title, _inventory, _instance.Recipes, _view.OpenRecipiesPanel, OnSpeedUp, OnCollect, OnRecipeSelect, _dragItem);
            _selection.Register(_instance.StorageInput);
            _selection.Register(_instance.StorageOutput);
            _selection.Listen(Refresh);
            _view.ContainerListen(_selection.OnClick, OnDrag, _instance.StorageInput);
            _view.ContainerListen(null, null, _instance.StorageOutput);
            _instance.StorageOutput.Listen(Refresh);

            if (_instance.Manufacture.Recipe == null)
            {
                _view.OpenRecipiesPanel();
            }
            else
            {
                _view.OpenCraftWindow(_instance.Manufacture.Recipe);
            }

            Refresh();
        }

        public void Unlisten()
        {
            _instance.StorageOutput.Unlisten(Refresh);
            _selection.Unlisten(Refresh);
            _selection.Unregister(_instance.StorageInput);
            _selection.Unregister(_instance.StorageOutput);
            _view.ContainerUnlisten(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
        }

        /// <summary>
        /// The time left of the current run and how far it is.
        /// </summary>
        public void Step()
        {
            var manufacture = _instance.Manufacture;
            if (!manufacture.RecipeIsActual())
            {
                _view.Set(0, 0f);
                return;
            }

            _view.Set(manufacture.Estimaged, 1f - (float) manufacture.Estimaged / manufacture.Duration);
        }

        private void Refresh()
        {
            _view.Refresh(_instance.StorageInput);
            _view.Refresh(_instance.StorageOutput);
            _view.Refresh();
            _view.SetActiveCollect(_instance.StorageOutput.Cells.Any(c => c.Thing != null));
        }

        private void OnRecipeSelect(int index)
        {
            _instance.SetRecipe(index);
            _view.OpenCraftWindow(_instance.Recipes[index]);
            Refresh();
        }

        private void OnDrag(int index, IStorage storage)
        {
            if (_selection.OnDrag(index, storage))
            {
                Refresh();
            }
        }

        /// <summary>
        /// Takes what the output holds into the inventory, as much as it has room for.
        /// </summary>
        private void OnCollect()
        {
            foreach (var cell in _instance.StorageOutput.Cells.Where(c => c.Thing != null))
            {
                var amount = _container.GetFitAmount(cell.Thing.Uid, cell.Quantity);
                if (amount <= 0)
                {
                    continue;
                }

                _addItem.Fire(cell.Thing.Uid.Uid, amount);
                cell.Remove(amount);
            }

            _instance.StorageOutput.Fire();
        }

        private void OnSpeedUp()
        {
            var instance = _instance;
            var recipe = instance.Manufacture.Recipe;
            if (recipe == null)
            {
                return;
            }

            _advertise.ShowVideo("SpeedUpStation", result =>
            {
                // The station's clock is moved back, so its next refresh runs the time skipped.
                if (result == Result.Success)
                {
                    instance.AddTime(-recipe.SpeedUpTime);
                }
            }, instance.Name);
        }
    }
}
