using System;
using System.Linq;
using Acme.Localization.Controllers;
using Containers;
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
    /// The panel of manufacture stations (kind "Manufacture", beside the inventory in the backpack
    /// window): the recipe picker sets the station's recipe, the ingredients go into its input by
    /// the selection, the station produces on the clock (StationManager) while the panel shows the
    /// time left and the progress of the run; a video speeds the run up by the recipe's SpeedUpTime,
    /// collect takes the output into the inventory. The output's interactables are given it.
    /// </summary>
    public class ManufactureManager : StationPanelManager
    {
        private readonly UIManufacturePanel _view;
        private readonly SelectionManager _selection;
        private readonly DragInventoryManagerExtendable _dragInventory;
        private readonly IStorage _inventory;
        private readonly UIDragItem _dragItem;

        public ManufactureManager(UIManufacturePanel view, StationManager stationManager, SelectionManager selection,
            DragInventoryManagerExtendable dragInventory, IStorage inventory, StackContainer container, UIDragItem dragItem, AddItem addItem,
            LocalizationManager localization, AdvertiseShow advertise)
            : base(view, stationManager, container, addItem, localization, advertise)
        {
            _view = view;
            _selection = selection;
            _dragInventory = dragInventory;
            _inventory = inventory;
            _dragItem = dragItem;
        }

        public override string Uid => "Manufacture";

        public override void Attach(Transform parent)
        {
            base.Attach(parent);
            // Only what the recipes consume can be put in.
            _dragInventory.SetAvailableItems(Instance.Recipes.SelectMany(r => r.Consume).Select(c => c.Item).ToArray());
        }

        public override void Listen()
        {
            _view.Listen(Title, _inventory, Instance.Recipes, _view.OpenRecipiesPanel, OnSpeedUp, OnCollect, OnRecipeSelect, _dragItem);
            _selection.Register(Instance.StorageInput);
            _selection.Register(Instance.StorageOutput);
            _selection.Listen(Refresh);
            _view.ContainerListen(_selection.OnClick, OnDrag, Instance.StorageInput);
            _view.ContainerListen(null, null, Instance.StorageOutput);
            Instance.StorageOutput.Listen(Refresh);

            if (Instance.Manufacture.Recipe == null)
            {
                _view.OpenRecipiesPanel();
            }
            else
            {
                _view.OpenCraftWindow(Instance.Manufacture.Recipe);
            }

            Refresh();
        }

        public override void Unlisten()
        {
            Instance.StorageOutput.Unlisten(Refresh);
            _selection.Unlisten(Refresh);
            _selection.Unregister(Instance.StorageInput);
            _selection.Unregister(Instance.StorageOutput);
            _view.ContainerUnlisten(Instance.StorageInput);
            _view.ContainerUnlisten(Instance.StorageOutput);
            _view.Unlisten();
        }

        /// <summary>
        /// The time left of the current run and how far it is.
        /// </summary>
        public override void Step()
        {
            var manufacture = Instance.Manufacture;
            if (!manufacture.RecipeIsActual())
            {
                _view.Set(0, 0f);
                return;
            }

            _view.Set(manufacture.Estimaged, 1f - (float) manufacture.Estimaged / manufacture.Duration);
        }

        private void Refresh()
        {
            _view.Refresh(Instance.StorageInput);
            _view.Refresh(Instance.StorageOutput);
            _view.Refresh();
            _view.SetActiveCollect(Instance.StorageOutput.Cells.Any(c => c.Thing != null));
        }

        private void OnRecipeSelect(int index)
        {
            Instance.SetRecipe(index);
            _view.OpenCraftWindow(Instance.Recipes[index]);
            Refresh();
        }

        private void OnDrag(int index, IStorage storage)
        {
            if (_selection.OnDrag(index, storage))
            {
                Refresh();
            }
        }
    }
}
