using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers.Controllers;
using DefaultNamespace;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The panel of fabric stations (kind "Fabric", in the backpack window): the station makes its
    /// recipe's result from nothing on the clock (StationManager); the panel shows it and the time
    /// left of the run, a video speeds the run up by the recipe's SpeedUpTime, collect takes the
    /// output into the inventory.
    /// </summary>
    public class FabricManager : IBackpack, IPanel, IStepable
    {
        private readonly UIFabricPanel _view;
        private readonly StationManager _stationManager;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;
        private readonly AddItem _addItem;
        private readonly LocalizationManager _localization;
        private readonly AdvertiseShow _advertise;
        private StationInstance _instance;

        public FabricManager(UIFabricPanel view, StationManager stationManager, StackContainer container, UIDragItem dragItem,
            AddItem addItem, LocalizationManager localization, AdvertiseShow advertise)
        {
            _view = view;
            _stationManager = stationManager;
            _container = container;
            _dragItem = dragItem;
            _addItem = addItem;
            _localization = localization;
            _advertise = advertise;
        }

        public string Uid => "Fabric";

        public bool IsPaused => _instance == null || !_view.gameObject.activeInHierarchy;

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
            _view.Listen(_localization.Get("Station.Manufacture", _instance.Name), OnCollect, OnVideo, _dragItem);
            _view.ContainerListen(null, null, _instance.StorageOutput);
            _view.OpenCraftWindow(_instance.Manufacture.Recipe);
            _instance.StorageOutput.Listen(Refresh);
            Refresh();
        }

        public void Unlisten()
        {
            _instance.StorageOutput.Unlisten(Refresh);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
        }

        public void Step()
        {
            _view.Set(_instance.Manufacture.RecipeIsActual() ? _instance.Manufacture.Estimaged : 0);
        }

        private void Refresh()
        {
            _view.Refresh(_instance.StorageOutput);
            _view.SetActiveCollect(_instance.StorageOutput.Cells.Any(c => c.Thing != null));
        }

        /// <summary>
        /// Takes what the output holds into the inventory, as much as it has room for.
        /// </summary>
        private void OnCollect()
        {
            foreach (var cell in _instance.StorageOutput.Cells.Where(c => c.Thing != null))
            {
                var amount = _container.GetFitAmount(cell.Thing.Uid, cell.Quantity);
                if (amount > 0)
                {
                    _addItem.Fire(cell.Thing.Uid.Uid, amount);
                    cell.Remove(amount);
                }
            }

            _instance.StorageOutput.Fire();
        }

        private void OnVideo()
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
