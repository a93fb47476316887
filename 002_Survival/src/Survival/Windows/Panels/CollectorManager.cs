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
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The panel of collector stations (kind "Collector", in the backpack window): the station
    /// gathers what floats into it and makes its recipe's result on the clock; its output's last
    /// two cells (closed by StationManager) open for a video each (entries "Video0", "Video1"); a
    /// video speeds the run up by the recipe's SpeedUpTime, collect takes the output into the
    /// inventory.
    /// </summary>
    public class CollectorManager : IBackpack, IPanel, IStepable
    {
        private const int VideoCells = 2;

        private readonly UICollectorPanel _view;
        private readonly StationManager _stationManager;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;
        private readonly AddItem _addItem;
        private readonly LocalizationManager _localization;
        private readonly AdvertiseShow _advertise;
        private StationInstance _instance;

        public CollectorManager(UICollectorPanel view, StationManager stationManager, StackContainer container, UIDragItem dragItem,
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

        public string Uid => "Collector";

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
            _view.Listen(_localization.Get("Station.Manufacture", _instance.Name), OnCollect, OnVideo, OnOpenCell, _dragItem);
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

        /// <summary>
        /// Redraws the output and which of its video cells are open.
        /// </summary>
        private void Refresh()
        {
            for (var i = 0; i < VideoCells; i++)
            {
                _view.Available[i] = _instance.Data.First(d => d.Key == "Video" + i).Value == 1;
            }

            _view.Refresh(_instance.StorageOutput);
            _view.SetActiveCollect(_instance.StorageOutput.Cells.Any(c => c.Thing != null));
            _view.ShowButtonsOpenCells(_advertise.IsVideoReady(), Application.internetReachability == NetworkReachability.NotReachable);
        }

        private void OnOpenCell(int index)
        {
            var instance = _instance;
            _advertise.ShowVideo("OpenCollectorCell", result =>
            {
                if (result == Result.Success)
                {
                    var cells = instance.StorageOutput.Cells;
                    instance.Data.First(d => d.Key == "Video" + index).Value = 1;
                    cells[cells.Length - VideoCells + index].SetAvailable(true);
                    instance.StorageOutput.Fire();
                }
            }, instance.Name);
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
