using System.Linq;
using Acme.Gui;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Drawers;
using Survival.Views.Panels;
using Survival.Views.UIView;
using Things.Enums;
using Zenject;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The player's hands: the HUD belt selects the item held (drawn by the arms, shown on the
    /// main action button with its durability), and holding the action button down uses it.
    /// </summary>
    public class HudBeltManager : IInitializable, ITickable, System.IDisposable
    {
        private const int MainAction = 0;

        private readonly UIHudBeltPanel _view;
        private readonly UIHudControlsPanel _controls;
        private readonly HudPanelView _hud;
        private readonly ArmsDrawer _arms;
        private readonly IStorage _belt;
        private readonly CellContainer _cells;
        private bool _pressed;

        public HudBeltManager(UIHudBeltPanel view, UIHudControlsPanel controls, HudPanelView hud, ArmsDrawer arms, IStorage inventory,
            ContainersFactory containers)
        {
            _view = view;
            _controls = controls;
            _hud = hud;
            _arms = arms;
            // The belt is the second storage of the player's inventory (backpack, belt).
            _belt = ((SuperStorage) inventory).Containers.First(storage => storage.Uid == "Belt");
            _cells = containers.Cell(_belt);
        }

        public void Initialize()
        {
            // The panel reads the storage when it wakes, and hides itself then: shown on the second attach.
            _view.Initialize(_belt);
            _view.Attach(_hud.transform);
            _view.Attach();
            _view.Listen(Select);
            _belt.Listen(Refresh);
            ArmsDrawer.Reload = _controls.StartReload;
            Refresh();
        }

        public void Dispose()
        {
            _belt.Unlisten(Refresh);
            ArmsDrawer.Reload = null;
        }

        /// <summary>
        /// Selects belt cell index alone and puts its item in the hands; an empty cell leaves the
        /// hands empty.
        /// </summary>
        public void Select(int index)
        {
            for (var i = 0; i < _belt.Length; i++)
            {
                if (i != index && _belt.Cells[i].Selected)
                {
                    _cells.Deselect(i);
                }
            }

            _arms.Disable();
            var cell = _belt.Cells[index];
            if (cell.IsEmpty())
            {
                Refresh();
                return;
            }

            _cells.Select(index);
            _arms.Draw(cell.Thing.Use, cell.Thing.Uid.Uid);
        }

        private void Refresh()
        {
            var cell = Held();
            if (cell == null && _arms.Current != null)
            {
                // The item held has left the belt (used up, broken, moved).
                _arms.Disable();
            }

            _controls.SetAction(MainAction, cell == null ? string.Empty : cell.Thing.Icon, false, cell == null ? 0 : cell.DurabilityPercent);
            _view.Refresh();
        }

        /// <summary>The selected belt cell when it holds an item (a save may keep an empty cell selected).</summary>
        private Cell Held()
        {
            var cell = _belt.Selected;
            return cell == null || cell.IsEmpty() ? null : cell;
        }

        public void Tick()
        {
            var pressed = _controls.IsActionPressed(MainAction);
            if (pressed && !_pressed)
            {
                Use();
            }

            _pressed = pressed;
        }

        /// <summary>The held tool is swung; at the blow it wears by one.</summary>
        private void Use()
        {
            var cell = Held();
            if (cell == null || _arms.Current == null)
            {
                return;
            }

            _arms.Use(cell.Thing.Use, () => Wear(cell));
        }

        private void Wear(Cell cell)
        {
            cell.UseItem();
            _belt.Fire();
        }
    }
}
