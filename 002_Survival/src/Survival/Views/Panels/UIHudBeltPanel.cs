/*
 * Shows the belt of quick-access cells and mirrors each cell with an InteractableComponentBelt.
 * Each component carries its cell's thing uid, or the cell's index as a string when the cell is
 * empty. Initialize must set the belt storage before Awake, which reads its cells to build those
 * components in cell order. Refresh redraws the belt, renews the uids in the same order and fires
 * an interface update. The PressCellButton overloads find a cell by index, uid or kind; a press
 * clicks both the cell widget and its interactable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Survival.Widgets;
using Containers.Models;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Things.Enums;
using Things.Models;
using Survival.Weapon.Models;
using Zenject;
using UnityEngine;
using Cell = Containers.Models.Cell;

namespace Survival.Views.Panels
{
    public class UIHudBeltPanel : AbstractPanel
    {
        /// <summary>
        /// Kept in the same order as _belt._cells and the storage cells, because
        /// RefreshInteractable pairs them by position.
        /// </summary>
        private List<InteractableComponentBelt> _interactableList = new List<InteractableComponentBelt>();
        
        [SerializeField]
        private UIContainerDisplay _belt;

        private Containers.IStorage _beltStorage;

        [Inject]
        private DiContainer _di;
        [Inject]
        private UpdateInterfaceTree _interfaceTree; 
        [Inject]
        private readonly WeaponModels _weaponModels;

        private void Awake()
        {
            // The panel hides itself on its first wake.
            gameObject.SetActive(false);
            var i = 0;
            foreach (var cell in _belt._cells)
            {
                var interactableComponent = cell.gameObject.AddComponent<InteractableComponentBelt>();
                var info = _beltStorage.Cells[i];
                // An empty third cell gets the uid "2"; a filled cell gets its thing's uid.
                interactableComponent.SetComponentUid(info.Thing == null ? i.ToString() : info.Thing.Uid.Uid);
                interactableComponent.Listen(OnSelect);
                _di.Inject(interactableComponent);
                _interactableList.Add(interactableComponent);
                i++;
            }
        }
        
        private void OnSelect(string obj)
        {
            // Clicks the interactable only when it mirrors the selected cell, meaning the selected
            // cell holds a thing whose uid equals the component's. Empty cells never match, since
            // their components carry index uids and the selected cell must have a thing.
            var interactableComponent = _interactableList.FirstOrDefault(f => f.ComponentUid == obj);
            var cell = _beltStorage.Cells.FirstOrDefault((f => f.Selected == true));

            if (cell != null && interactableComponent != null)
            {
                if (cell.Thing != null && cell.Thing.Uid.Uid == interactableComponent.ComponentUid)
                {
                    interactableComponent.OnPointerClick(null);    
                }
            }
        }

        public void Listen(Action<int> onBelt)
        {
            _belt.Listen(onBelt);
        }
        
        public override void Unlisten()
        {
            _belt.Unlisten();
        }

        public void Initialize(Containers.IStorage beltStorage)
        {
            _beltStorage = beltStorage;
            _belt.Initialize(beltStorage);
        }
        
        public void OnHideBeltBar(bool state)
        {
        }
        
        public void Refresh()
        {
            _belt.Refresh();
            RefreshInteractable();
        }

        private void RefreshInteractable()
        {
            var i = 0;
            foreach (var interactableComponent in _interactableList)
            {
                var info = _beltStorage.Cells[i];
                interactableComponent.SetComponentUid(info.Thing == null ? i.ToString() : info.Thing.Uid.Uid);
                i++;
            }
            // Fired after the uids change so listeners see the new mapping.
            _interfaceTree.Fire();
        }
        
        public void PressCellButton(int index)
        {
            try
            {
                // Clicks the cell widget first and then its interactable, both with null event
                // data. Only null references are caught and logged; an out-of-range index reaches
                // the caller.
                _belt._cells[index].OnPointerClick(null);
                _belt._cells[index].GetComponent<InteractableComponentBelt>().OnPointerClick(null);
            }
            catch (NullReferenceException e)
            {
                Debug.LogError(e.Message);
            }
        }

        public bool PressCellButton(string itemUid)
        {
            // Finds the first cell whose thing uid matches; returns false with no press when none
            // does.
            var index = -1;
            for (int i = 0; i < _beltStorage.Length; i++)
            {
                if (_beltStorage.Cells[i].Thing != null)
                {
                    if (_beltStorage.Cells[i].Thing.Uid.Uid == itemUid)
                    {
                        index = i;
                        break;
                    }
                }
            }

            if (index == -1)
            {
                return false;
            }
            PressCellButton(index);
            return true;
        }

        private static bool IsWeapon(Cell cell)
        {
            return cell != null && cell.Thing != null && cell.Thing.Kind == ThingClass.Weapon;
        }

        public WeaponModel PressCellWeapon()
        {
            if (IsWeapon(_beltStorage.Selected))
            {
                // Looks up the weapon model by the selected thing's uid; returns null for an empty
                // selection or a non-weapon.
                return _weaponModels.Get(_beltStorage.Selected.Thing.Uid.Uid);
            }
            return null;
        }
        
        /// <summary>
        /// Returns true with no press when nothing is selected or the selection is already of this
        /// kind. A selected cell with no thing is not of any kind. Otherwise the first cell of that
        /// kind is pressed.
        /// </summary>
        public bool PressCellButton(ThingClass type)
        {
            if (_beltStorage.Selected == null || (_beltStorage.Selected.Thing != null && _beltStorage.Selected.Thing.Kind == type))
            {
                return true;
            }
            
            // Suppose cell 0 holds a non-weapon and cells 1 and 2 hold weapons. Asking for Weapon
            // while cell 0 is selected presses cell 1.
            var index = -1;
            for (int i = 0; i < _beltStorage.Length; i++)
            {
                if (_beltStorage.Cells[i].Thing != null)
                {
                    if (_beltStorage.Cells[i].Thing.Kind == type)
                    {
                        index = i;
                        break;
                    }
                }
            }

            if (index == -1)
            {
                // No cell holds that kind, so nothing is pressed and the selection stays as it
                // was.
                return false;
            }
            PressCellButton(index);
            return true;
        }
    }
}
