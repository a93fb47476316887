using Acme.Localization.Controllers;
using Containers.Controllers;
using DefaultNamespace;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The panel of fabric stations (kind "Fabric", in the backpack window): the station makes its
    /// recipe's result from nothing on the clock (StationManager); the panel shows it and the time
    /// left of the run, a video speeds the run up by the recipe's SpeedUpTime, collect takes the
    /// output into the inventory.
    /// </summary>
    public class FabricManager : StationOutputPanelManager
    {
        private readonly UIFabricPanel _view;
        private readonly UIDragItem _dragItem;

        public FabricManager(UIFabricPanel view, StationManager stationManager, StackContainer container, UIDragItem dragItem,
            AddItem addItem, LocalizationManager localization, AdvertiseShow advertise)
            : base(view, stationManager, container, addItem, localization, advertise)
        {
            _view = view;
            _dragItem = dragItem;
        }

        public override string Uid => "Fabric";

        protected override void ListenView()
        {
            _view.Listen(Title, OnCollect, OnSpeedUp, _dragItem);
        }
    }
}
