using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers;
using Containers.Controllers;
using Survival.Controllers;
using Survival.Models;
using Survival.Player3d;
using Survival.Views.Panels;
using Survival.Widgets;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The character beside the backpack (the backpack window opened from the HUD): the
    /// equipment and belt columns, the player's name and health, and the 3D player turned by its
    /// touchpad; the name opens the rename popup, the backpack button its level. Its cells move items through the selection the
    /// inventory panel registers.
    /// </summary>
    public class InventoryInfoManager : IBackpack
    {
        private readonly UIInventoryInfoPanelNEW _view;
        private readonly ContainersFactory _containers;
        private readonly IStorage _equipment;
        private readonly SelectionManager _selection;
        private readonly UIDragItem _dragItem;
        private readonly PlayerManager _player;
        private readonly PlayerStatus _status;
        private readonly Player3dManager _player3d;
        private readonly Transitions _transitions;
        private bool _initialized;

        public InventoryInfoManager(UIInventoryInfoPanelNEW view, ContainersFactory containers, [Inject(Id = "equipment")] IStorage equipment,
            SelectionManager selection, UIDragItem dragItem, PlayerManager player, PlayerStatus status, Player3dManager player3d,
            Transitions transitions)
        {
            _transitions = transitions;
            _view = view;
            _containers = containers;
            _equipment = equipment;
            _selection = selection;
            _dragItem = dragItem;
            _player = player;
            _status = status;
            _player3d = player3d;
        }

        public string Uid => "InventoryInfo";

        public void Attach(Transform parent)
        {
            // The belt column appends its drop cell each time it is set, so it is set once.
            if (!_initialized)
            {
                _initialized = true;
                _view.SetEquipment(_equipment);
                _view.SetBelt(_containers.Storages["Belt"]);
            }

            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnClick, OnDrag, OnClick, OnDrag, _transitions.BackpackInfo.Fire, _transitions.ChangeName.Fire, _transitions.ChangeName.Fire, _dragItem);
            _selection.Listen(Refresh);
            _player3d.Listen(_view.GetTouch());
            Refresh();
        }

        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _view.GetTouch().Unlisten();
            _view.Unlisten();
        }

        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        private void OnDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        private void Refresh()
        {
            _view.Set(_player.GetPlayerJson().Name, _status.Health.Value, _status.Health.Maximum);
            _view.Refresh();
        }

        public class Transitions
        {
            public readonly OpenSignal<ChangeNamePopupManager> ChangeName;
            public readonly OpenSignal<BackpackInfoManager> BackpackInfo;

            public Transitions(WindowsController window)
            {
                ChangeName = window.Window<ChangeNamePopupManager>();
                BackpackInfo = window.Window<BackpackInfoManager>();
            }
        }
    }
}
