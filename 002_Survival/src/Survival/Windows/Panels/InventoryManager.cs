using System.Linq;
using Acme.Gui.Interfaces;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Survival.Controllers;
using Survival.Scales.DataBase;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Widgets;
using Things.Enums;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The backpack window's main panel: the backpack and belt grids. A tap selects a cell and a
    /// second tap or a drop moves the items (to the belt, to the equipment: armour only); the
    /// selected items can be used (food and water: their effect, announced by Consume), split in
    /// two stacks or removed.
    /// </summary>
    public class InventoryManager : IBackpack
    {
        private readonly UIInventoryPanel _view;
        private readonly ContainersFactory _containers;
        private readonly IStorage _equipment;
        private readonly SelectionManager _selection;
        private readonly UIDragItem _dragItem;
        private readonly EffectsData _effects;
        private readonly CharacteristicChanged _characteristicChanged;
        private readonly Consume _consume;
        private IStorage _backpack;
        private IStorage _belt;

        public InventoryManager(UIInventoryPanel view, ContainersFactory containers, [Inject(Id = "equipment")] IStorage equipment,
            SelectionManager selection, UIDragItem dragItem, EffectsData effects, CharacteristicChanged characteristicChanged, Consume consume)
        {
            _view = view;
            _containers = containers;
            _equipment = equipment;
            _selection = selection;
            _dragItem = dragItem;
            _effects = effects;
            _characteristicChanged = characteristicChanged;
            _consume = consume;
        }

        public string Uid => "Inventory";

        public void Attach(Transform parent)
        {
            // The panel reads both storages when it first wakes, so they are given before it shows.
            _backpack = _containers.Storages["Backpack"];
            _belt = _containers.Storages["Belt"];
            _view.SetInventory(_backpack);
            _view.SetBelt(_belt);
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _selection.Register(_backpack);
            _selection.Register(_belt);
            _selection.Register(_equipment);
            _selection.Filter(CanPut);
            _selection.Listen(Refresh);
            _view.Listen(OnClick, OnDrag, OnClick, OnDrag, OnUse, OnSplit, OnRemove, _dragItem);
            Refresh();
        }

        public void Unlisten()
        {
            _selection.Deselect();
            _selection.Unfilter(CanPut);
            _selection.Unlisten(Refresh);
            _selection.Unregister(_backpack);
            _selection.Unregister(_belt);
            _selection.Unregister(_equipment);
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

        /// <summary>
        /// The equipment holds armour only: nothing else is put there, nor swapped in for armour
        /// taken out of it.
        /// </summary>
        private bool CanPut(Cell cell, int index, CellContainer container)
        {
            if (container.Storage == _equipment)
            {
                return cell.Thing == null || cell.Thing.Kind == ThingClass.Armor;
            }

            var target = container.Storage.Cells[index].Thing;
            return !_equipment.Cells.Contains(cell) || target == null || target.Kind == ThingClass.Armor;
        }

        /// <summary>
        /// The cell the selection holds (a belt cell's own flag also marks the HUD's slot in hand).
        /// </summary>
        private Cell Selected()
        {
            return _selection.Selected;
        }

        /// <summary>
        /// Eats or drinks one of the selected items: an item with an effect of its own (not a
        /// piece of armour, whose effect is worn) starts it.
        /// </summary>
        private void OnUse()
        {
            var cell = Selected();
            if (!IsConsumable(cell))
            {
                return;
            }

            var item = cell.Thing;
            cell.Remove(1);
            if (cell.Thing == null)
            {
                _selection.Deselect();
            }

            _characteristicChanged.Fire(item.Uid.Uid + EffectsData.ON);
            _consume.Fire(item);
            Fire();
        }

        /// <summary>
        /// Moves half of the selected stack (rounded down) into the first empty cell of its storage.
        /// </summary>
        private void OnSplit()
        {
            var cell = Selected();
            if (cell == null || cell.Quantity < 2)
            {
                return;
            }

            var storage = _backpack.Cells.Contains(cell) ? _backpack : _belt;
            var empty = storage.Cells.FirstOrDefault(c => c.IsEmpty());
            if (empty == null)
            {
                _view.ShowInventoryFull(true);
                return;
            }

            var half = cell.Quantity / 2;
            empty.Set(cell.Thing, half, cell.Durability);
            cell.Remove(half);
            Fire();
        }

        /// <summary>
        /// Throws the selected stack away.
        /// </summary>
        private void OnRemove()
        {
            var cell = Selected();
            if (cell == null)
            {
                return;
            }

            cell.Reset();
            _selection.Deselect();
            Fire();
        }

        private bool IsConsumable(Cell cell)
        {
            return cell != null && cell.Thing != null && cell.Thing.Kind != ThingClass.Armor
                && _effects.GetOnStart(cell.Thing.Uid.Uid + EffectsData.ON) != null;
        }

        private void Fire()
        {
            _backpack.Fire();
            _belt.Fire();
            _selection.Refresh();
        }

        private void Refresh()
        {
            var cell = Selected();
            _view.Refresh();
            _view.SetUse(IsConsumable(cell));
            _view.SetSplit(cell != null && cell.Quantity > 1);
            _view.SetRemove(cell != null);
            _view.ShowInventoryFull(_backpack.Cells.All(c => !c.IsEmpty()));
        }
    }
}
