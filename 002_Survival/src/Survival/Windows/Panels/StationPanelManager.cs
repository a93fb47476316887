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
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// What the station panels of the backpack window share (ManufactureManager, FabricManager,
    /// CollectorManager): the panel shows the StationManager's current station; a video speeds
    /// its run up by the recipe's SpeedUpTime, collect takes its output into the inventory.
    /// </summary>
    public abstract class StationPanelManager : IBackpack, IPanel, IStepable
    {
        private readonly UIStationAbstractPanel _view;
        private readonly StationManager _stationManager;
        private readonly StackContainer _container;
        private readonly AddItem _addItem;
        private readonly LocalizationManager _localization;
        private readonly AdvertiseShow _advertise;

        protected StationPanelManager(UIStationAbstractPanel view, StationManager stationManager, StackContainer container,
            AddItem addItem, LocalizationManager localization, AdvertiseShow advertise)
        {
            _view = view;
            _stationManager = stationManager;
            _container = container;
            _addItem = addItem;
            _localization = localization;
            _advertise = advertise;
        }

        public abstract string Uid { get; }

        public bool IsPaused => Instance == null || !_view.gameObject.activeInHierarchy;

        protected StationInstance Instance { get; private set; }

        protected string Title => _localization.Get("Station.Manufacture", Instance.Name);

        public virtual void Attach(Transform parent)
        {
            _view.Attach(parent);
            Instance = _stationManager.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public abstract void Listen();

        public abstract void Unlisten();

        public abstract void Step();

        /// <summary>
        /// Takes what the output holds into the inventory, as much as it has room for.
        /// </summary>
        protected void OnCollect()
        {
            foreach (var cell in Instance.StorageOutput.Cells.Where(c => c.Thing != null))
            {
                var amount = _container.GetFitAmount(cell.Thing.Uid, cell.Quantity);
                if (amount > 0)
                {
                    _addItem.Fire(cell.Thing.Uid.Uid, amount);
                    cell.Remove(amount);
                }
            }

            Instance.StorageOutput.Fire();
        }

        protected void OnSpeedUp()
        {
            var instance = Instance;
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
