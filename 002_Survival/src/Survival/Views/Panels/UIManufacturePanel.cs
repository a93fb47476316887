/*
 * A station panel that switches between a recipe list and a craft view with an output cell, a
 * timer and a progress slider, built on UIStationAbstractPanel. Listen must run before
 * OpenRecipiesPanel, because it stores the backpack storage, recipes and selection callback that
 * the list reads. OpenRecipiesPanel reuses recipe cells from earlier openings, creates missing
 * ones through the Zenject container and hides any left over; Refresh rechecks which recipes can
 * be made while the list is open. OpenCraftWindow shows the craft view and fills the "Output"
 * container, registered in ContainerRegister, with the chosen recipe's first result.
 */
using System;
using Containers;
using InteractableInterface.Signals;
using Survival.Models;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Zenject;

namespace Survival.Views.Panels
{
    public class UIManufacturePanel : UIStationAbstractPanel
    {
        [Header("----- Station Component -----")] [SerializeField]
        private GameObject _recipiesPanel;

        [SerializeField] private GameObject _stationPanel;

        [Header("----- Cells Setting -----")] [SerializeField]
        private GameObject _recieptIcon;

        [SerializeField] private UIDragItemCell _cellOutputPrefab;
        [SerializeField] private UIDragContainerDisplay _gridOutput;
        [SerializeField] private GridLayoutGroup _gridReciepts;
        [SerializeField] private ScrollRect _dragScroll;
        /// <summary>
        /// Recipe cells are kept across openings; the array grows when more recipes arrive and
        /// never shrinks.
        /// </summary>
        private UIRecipieCell[] _stationRecipies;
        private string _currentRecipies;

        [Header("----- Other Setting ------")] [SerializeField]
        private UISimpleButton _reciepts;

        [SerializeField] private Text _timer;
        [SerializeField] private Slider _progress;

        [Inject] private UpdateInterfaceTree _updateInterfaceTree;
        [Inject] private DiContainer _container;

        private IStorage _backpackStorage;
        private StationRecipe[] _recipies;
        private Action<int> _onRecieptSelect;

        public bool RecipieWindowOpen
        {
            get
            {
                // A null panel reference logs an error and reports false instead of throwing.
                try
                {
                    return _recipiesPanel.activeSelf;
                }
                catch (NullReferenceException e)
                {
                    Debug.LogError($"[UIManufacturePanel] {e.Message}");
                    return false;
                }
            }
        }

        public void Listen(string headerLable, IStorage backpackStorage, StationRecipe[] recipies,
            Action onRecipes, Action onSpeedUp, Action onCollect, Action<int> onRecieptSelect, UIDragItem dragItem)
        {
            // The base overload receives the header, collect, drag and speed-up wiring; the recipe
            // data is stored after it.
            Listen(headerLable, onCollect, dragItem, onSpeedUp);
            _reciepts.Listen(onRecipes);
            _backpackStorage = backpackStorage;
            _recipies = recipies;
            _onRecieptSelect = onRecieptSelect;
        }

        public override void ContainerRegister()
        {
            base.ContainerRegister();
            // Registers the output grid under the key "Output", which OpenCraftWindow reads back
            // through GetConteiner.
            _containers.Add("Output", new Container(_cellOutputPrefab, _gridOutput));
        }

        public override void Unlisten()
        {
            _reciepts.Unlisten();
            // Recipe cells are released before the base teardown.
            UnlistenRecipies();
            base.Unlisten();
        }

        private void UnlistenRecipies()
        {
            if (_stationRecipies == null) return;
            foreach (var reciept in _stationRecipies)
            {
                if (reciept != null) reciept.Unlisten();
            }
        }

        public void OpenRecipiesPanel()
        {
            _recipiesPanel.SetActive(true);
            _stationPanel.SetActive(false);

            // Created on the first opening and resized only upward. With 3 cells and 5 recipes it
            // grows to 5; with 5 cells and 3 recipes it stays at 5, and the loop below hides the
            // last 2.
            if (_stationRecipies == null) _stationRecipies = new UIRecipieCell[_recipies.Length];
            if (_recipies.Length > _stationRecipies.Length)
                Array.Resize(ref _stationRecipies, _recipies.Length);

            var index = 0;

            foreach (var recipie in _recipies)
            {
                var reciept = _stationRecipies[index];
                if (reciept == null)
                {
                    var firstResult = recipie.Result[0];
                    // New cells are instantiated through the container so their injected fields
                    // get filled.
                    reciept = _container.InstantiatePrefab(_recieptIcon, _gridReciepts.transform)
                        .GetComponent<UIRecipieCell>();
                    reciept.Set(recipie, recipie.CanCreate(_backpackStorage.Cells));
                    // The id uses only the first result: "Recipe" plus its thing uid.
                    reciept.InteractableComponent.SetComponentUid("Recipe" + firstResult.Thing.Uid);
                    // Copying the index gives each closure its own slot instead of the variable's
                    // final value.
                    var indexCopy = index;
                    reciept.Listen(() => _onRecieptSelect.Invoke(indexCopy));
                }
                else
                {
                    var firstResult = recipie.Result[0];
                    reciept.Set(recipie, recipie.CanCreate(_backpackStorage.Cells));
                    reciept.InteractableComponent.SetComponentUid("Recipe" + firstResult.Thing.Uid);
                    var indexCopy = index;
                    // Reused cells are passed their selection callback again on each opening.
                    reciept.Listen(() => _onRecieptSelect.Invoke(indexCopy));
                    reciept.gameObject.SetActive(true);
                }

                _stationRecipies[index] = reciept;
                index++;
            }

            if (index < _stationRecipies.Length)
            {
                for (var i = index; i < _stationRecipies.Length; i++)
                {
                    _stationRecipies[i].gameObject.SetActive(false);
                }
            }
        }

        public void Refresh()
        {
            try
            {
                if (RecipieWindowOpen)
                {
                    var index = 0;
                    foreach (var recipie in _recipies)
                    {
                        // Cells line up with _recipies by index, as OpenRecipiesPanel filled them,
                        // so the list must have been opened with the current recipes.
                        _stationRecipies[index++].CanCreate(recipie.CanCreate(_backpackStorage.Cells));
                    }
                }
            }
            catch (NullReferenceException)
            {
                // A null anywhere in the update is logged and the remaining cells are left
                // unchanged.
                Debug.LogError("[UIManufacturePanel][Refresh] Null exception");
            }
        }

        public override void OpenCraftWindow(StationRecipe reciept)
        {
            _recipiesPanel.SetActive(false);
            _stationPanel.SetActive(true);

            base.OpenCraftWindow(reciept);
            // Only the output container's first cell is used. It shows the first result's icon and
            // amount, and its interactable gets the id "Output" plus the thing uid.
            var renderer = GetConteiner("Output");
            var cell = renderer.Cells[0];
            var interactable = renderer.Interactable[0];
            _descriptions[renderer.Cells[0]].SetItem(reciept.Result[0].Item);
            var ingredient = reciept.Result[0];
            cell.SetBackground(ingredient.Item.Icon, ingredient.Amount.ToString());
            
            interactable.SetComponentUid("Output" + ingredient.Thing.Uid);
        }

        public void Set(long time, float progress)
        {
            // Format is inherited from the base panel.
            _timer.text = Format(time);
            _progress.value = progress;
        }

        public void HideRecipiesButton()
        {
            _reciepts.gameObject.SetActive(false);
        }

        public void ShowRecipiesButton()
        {
            // A missing button reference is ignored here, though HideRecipiesButton has no such
            // check.
            if (_reciepts == null) return;
            _reciepts.gameObject.SetActive(true);
        }
    }
}
