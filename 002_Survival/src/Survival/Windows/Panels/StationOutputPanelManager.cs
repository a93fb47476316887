using System.Linq;
using Acme.Localization.Controllers;
using Containers.Controllers;
using DefaultNamespace;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.Panels;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The station panels that show only the output (FabricManager, CollectorManager): the output
    /// made on the clock by the recipe chosen, and the time left of the run.
    /// </summary>
    public abstract class StationOutputPanelManager : StationPanelManager
    {
        private readonly UIStationAbstractPanel _view;

        protected StationOutputPanelManager(UIStationAbstractPanel view, StationManager stationManager, StackContainer container,
            AddItem addItem, LocalizationManager localization, AdvertiseShow advertise)
            : base(view, stationManager, container, addItem, localization, advertise)
        {
            _view = view;
        }

        public override void Listen()
        {
            ListenView();
            _view.ContainerListen(null, null, Instance.StorageOutput);
            _view.OpenCraftWindow(Instance.Manufacture.Recipe);
            Instance.StorageOutput.Listen(Refresh);
            Refresh();
        }

        public override void Unlisten()
        {
            Instance.StorageOutput.Unlisten(Refresh);
            _view.ContainerUnlisten(Instance.StorageOutput);
            _view.Unlisten();
        }

        public override void Step()
        {
            _view.Set(Instance.Manufacture.RecipeIsActual() ? Instance.Manufacture.Estimaged : 0);
        }

        /// <summary>
        /// Gives the view the panel's title and buttons.
        /// </summary>
        protected abstract void ListenView();

        protected virtual void Refresh()
        {
            _view.Refresh(Instance.StorageOutput);
            _view.SetActiveCollect(Instance.StorageOutput.Cells.Any(c => c.Thing != null));
        }
    }
}
