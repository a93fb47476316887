using System.Linq;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers.Controllers;
using DefaultNamespace;
using Survival.Controllers;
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
    public class CollectorManager : StationOutputPanelManager
    {
        private const int VideoCells = 2;

        private readonly UICollectorPanel _view;
        private readonly UIDragItem _dragItem;
        private readonly AdvertiseShow _advertise;

        public CollectorManager(UICollectorPanel view, StationManager stationManager, StackContainer container, UIDragItem dragItem,
            AddItem addItem, LocalizationManager localization, AdvertiseShow advertise)
            : base(view, stationManager, container, addItem, localization, advertise)
        {
            _view = view;
            _dragItem = dragItem;
            _advertise = advertise;
        }

        public override string Uid => "Collector";

        protected override void ListenView()
        {
            _view.Listen(Title, OnCollect, OnSpeedUp, OnOpenCell, _dragItem);
        }

        /// <summary>
        /// Redraws the output and which of its video cells are open.
        /// </summary>
        protected override void Refresh()
        {
            for (var i = 0; i < VideoCells; i++)
            {
                _view.Available[i] = Instance.Data.First(d => d.Key == "Video" + i).Value == 1;
            }

            base.Refresh();
            _view.ShowButtonsOpenCells(_advertise.IsVideoReady(), Application.internetReachability == NetworkReachability.NotReachable);
        }

        private void OnOpenCell(int index)
        {
            var instance = Instance;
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
    }
}
