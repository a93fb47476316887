/*
 * Displays the backpack grid and the belt as drag containers and puts interactable components on
 * each cell, with ids that follow the item in that cell. SetInventory and SetBelt must provide the
 * storages before Awake runs, because Awake reads both of them while adding two interactables to
 * every inventory and belt cell. Refresh redraws both containers, rewrites the ids from the
 * current storage contents and fires UpdateInterfaceTree so listeners see the new ids. Listen
 * attaches the use, split and remove buttons, and SetUse, SetSplit and SetRemove switch their
 * highlights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Containers;
using Containers.Models;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Other;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
    public class UIInventoryPanel : AbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _inventory;
        [SerializeField] private UIDragContainerDisplay _belt;
        [SerializeField] private Text _dublon;
        [SerializeField] private UISimpleButton _use;
        [SerializeField] private UISimpleButton _split;
        [SerializeField] private UISimpleButton _remove;
        [SerializeField] private UIElementHighlight _useButton;
        [SerializeField] private UIElementHighlight _splitButton;
        [SerializeField] private UIElementHighlight _removeButton;
        [SerializeField] private Text _inventoryFull;


        [Inject] private InteractableSelecterInventory _selecterInventory;
        [Inject] private UpdateInterfaceTree _interfaceTree;

        [Inject] private DiContainer _di;

        /// <summary>
        /// These lists run parallel to _inventory.Cells, and RefreshInteractable walks them by the
        /// same index against _inventoryStorage.Cells.
        /// </summary>
        private readonly List<InteractableComponentInventory> _interactableList =
            new List<InteractableComponentInventory>();

        private readonly List<InteractableComponent> _inventorySimple = new List<InteractableComponent>();
         
        private readonly List<InteractableComponent> _beltSimple = new List<InteractableComponent>();

        private IStorage _inventoryStorage;
        private IStorage _beltStorage;

        private void Awake()
        {
            // Moves the shared selector under this panel without keeping its world position, then
            // makes it the last sibling so it draws above the cells.
            _selecterInventory.transform.SetParent(transform,false);
            _selecterInventory.transform.SetAsLastSibling();
            InitializeInteractableInventory();
            InitializeInteractableBelt();
            // Fires only after both loops have created their interactables.
            _interfaceTree.Fire();
        }

        public void SetBlink(bool cond,int index)
        {
            // Index must be within the inventory container's cells.
            _inventory.Cells[index].SetBlink(cond);
        }
         
        private void InitializeInteractableInventory()
        {
            for (var i = 0; i < _inventory.Cells.Count; i++)
            {
                var cell = _inventory.Cells[i];
                var interactable = cell.gameObject.AddComponent<InteractableComponentInventory>();
                var cells = _inventoryStorage.Cells[i];
                // An empty slot gives "ToBelt" plus the slot index (slot 3 gives ToBelt3); a
                // filled slot gives "ToBelt" plus the item's uid.
                var interactableUid = cells.Thing == null ? $"ToBelt{i}" : "ToBelt" + cells.Thing.Uid.Uid;
                // Every inventory interactable targets the belt's second cell, so the belt needs
                // at least two cells before Awake.
                interactable.Set(interactableUid,_belt.Cells[1].transform);
                cell.ListenEndDrag(interactable.OnStart,
                    (obj) =>
                    {    
                        // A drop counts only when it ends on a belt cell's object; it then
                        // triggers the click and clears the selection.
                        if(_belt.Cells.Any(f=>f.gameObject==obj))
                        {
                            interactable.OnClick();
                            interactable.Deselect();
                            interactable.IsSelected = false;
                        }
                    }
                );
                _di.Inject(interactable);
                _interactableList.Add(interactable);
                // A second component on the same cell holds the plain id: the item's uid, or the
                // slot index as text when the slot is empty.
                var simpleInteractable = cell.gameObject.AddComponent<InteractableComponent>();
                interactableUid = cells.Thing == null ? i.ToString() : cells.Thing.Uid.Uid;
                simpleInteractable.SetComponentUid(interactableUid);
                _di.Inject(simpleInteractable);
                _inventorySimple.Add(simpleInteractable);
            }
        }

        private void InitializeInteractableBelt()
        {
            for (var i = 0; i < _belt.Cells.Count; i++)
            {
                var cell = _belt.Cells[i];
                 
                var interactable = cell.gameObject.AddComponent<InteractableComponentInventory>();
                // Belt inventory components get ids inventory0, inventory1 and so on by slot. They
                // are not kept in a list, so RefreshInteractable never changes them.
                interactable.Set($"inventory{i}",_belt.Cells[1].transform);
                _di.Inject(interactable);

                var simpleInteractable = cell.gameObject.AddComponent<InteractableComponent>();
                var cells = _beltStorage.Cells[i];
                // Uses the same plain id rule as the inventory cells, stored in _beltSimple for
                // later refreshes.
                var interactableUid = cells.Thing == null ? i.ToString() : cells.Thing.Uid.Uid;
                simpleInteractable.SetComponentUid(interactableUid);
                _di.Inject(simpleInteractable);
                _beltSimple.Add(simpleInteractable);
            }
        }

        public void SetInventory(IStorage storage)
        {
            _inventoryStorage = storage;
            _inventory.Initialize(storage);
        }

        public void SetBelt(IStorage storage)
        {
            _beltStorage = storage;
            _belt.Initialize(storage);
        }

        public void Listen(Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag,
            Action<int, IStorage> onBelt, Action<int, IStorage> onBeltDrag,
            Action onUse, Action onSplit, Action onRemove, UIDragItem dragItem)
        {
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);
            _belt.Listen(onBelt, onBeltDrag, dragItem);
            _use.Listen(onUse);
            _split.Listen(onSplit);
            _remove.Listen(onRemove);
        }

        public override void Unlisten()
        {
            _inventory.Unlisten();
            _belt.Unlisten();
            _use.Unlisten();
            _split.Unlisten();
            _remove.Unlisten();
        }

        public void SetDublon(int count)
        {
            _dublon.text = count.ToString();
        }

        public void Refresh()
        {
            _belt.Refresh();
            _inventory.Refresh();
            RefreshInteractable();
        }
          
        private void RefreshInteractable()
        {
            // Walks as many slots as Awake created interactables, so the inventory storage must
            // still have at least that many cells.
            var range = _interactableList.Count;
            for (var i = 0; i < range; i++)
            {
                var cells = _inventoryStorage.Cells[i];
                var interactableUid = cells.Thing == null ? i.ToString() : cells.Thing.Uid.Uid;
                 
                // Keeps the ToBelt scheme from Awake: empty slot 2 becomes ToBelt2, and a filled
                // slot becomes ToBelt plus the item uid.
                _interactableList[i].Set("ToBelt" + interactableUid,_belt.Cells[1].transform); 

                _inventorySimple[i].SetComponentUid(interactableUid);
            }

            range = _beltSimple.Count;
            for (var i = 0; i < range; i++)
            {
                var cells = _beltStorage.Cells[i];
                var interactableUid = cells.Thing == null ? i.ToString() : cells.Thing.Uid.Uid;
                _beltSimple[i].SetComponentUid(interactableUid);
            }
            
           // Fires after all ids are rewritten, so listeners read the current values.
           _interfaceTree.Fire();
        }

        public void SetUse(bool actual)
        {
            if (actual) _useButton.SetHighlight();
            else _useButton.SetDefault();
        }

        public void SetSplit(bool actual)
        {
            if (actual) _splitButton.SetHighlight();
            else _splitButton.SetDefault();
        }

        public void SetRemove(bool actual)
        {
            if (actual) _removeButton.SetHighlight();
            else _removeButton.SetDefault();
        }

        public void Deselect()
        {
            _useButton.SetDefault();
            _splitButton.SetDefault();
            _removeButton.SetDefault();
        }

        public bool IsActive()
        {
            // activeSelf reflects only this object's own flag, not its parents.
            return gameObject.activeSelf;
        }

        public void ShowInventoryFull(bool cond)
        {
            // Toggles only on a change of state.
            if(_inventoryFull.gameObject.activeSelf!=cond)
            _inventoryFull.gameObject.SetActive(cond);
        }
    }
}
