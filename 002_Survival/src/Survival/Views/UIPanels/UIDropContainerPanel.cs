/*
 * Panel for an opened drop container with draggable items, a take-all button and a double-reward
 * button. Set binds a storage, sizes the grid, and attaches one description component per cell;
 * RefreshDescription updates those components when the items change, and Listen sets up the texts,
 * image and callbacks. SetDoubleCost then decides whether the double button is offered for a
 * video, for dublons, or not at all.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Components;
using Containers;
using DefaultNamespace;
using InteractableDescription.Views;
using ModestTree;
using Other.UISupport;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIPanels
{
    public class UIDropContainerPanel : AbstractPanel
    {
        [SerializeField] private Text _header;
        [SerializeField] private TextLocalization _button;
        [SerializeField] private TextLocalization _description;
        [SerializeField] private UIDragContainerDisplay _inventory;
        [SerializeField] private UISimpleButton _onTakeAll;
        [SerializeField] private Image _image;
        [SerializeField] private Image _smallImage;

        [Header("Кнопка удвоения")]
        [SerializeField] private UISimpleButton _onDouble;
        [SerializeField] private GameObject _forVideoDouble;
        [SerializeField] private GameObject _forDublonsDouble;
        [SerializeField] private Text _costDouble;

        [Inject] private DiContainer _di;
        [Inject] private AdvertiseShow _advertise;
        
        /// <summary>
        /// Holds one entry per storage cell, in cell order; it is null until the first Set call.
        /// </summary>
        private List<ItemObjectFindDescription> _descriptions;

        public void Set(IStorage storage)
        {
            _inventory.Initialize(storage);

            var gridItems = _inventory.GetComponent<GridLayoutGroup>();

            // Storages with 5 or 6 cells get 3 columns and any other size gets 4; for example, 6
            // cells lay out as two rows of three.
            gridItems.constraintCount = storage.Cells.Length == 5 || storage.Cells.Length == 6 ? 3 : 4;
            
            // Descriptions from the previous storage are destroyed before new ones are added, so
            // the list never mixes components from two storages.
            if (_descriptions != null)
                ClearDescriptions();
            else
                _descriptions = new List<ItemObjectFindDescription>();
            
            for (var i = 0; i < storage.Cells.Length; i++)
            {
                // The display must have at least as many cells as the storage after Initialize,
                // since cell i of the display receives the description for storage cell i.
                var description
                    = _inventory.Cells[i].gameObject.AddComponent<ItemObjectFindDescription>();
                
                _descriptions.Add(description);
                
                // Injected by hand because AddComponent bypasses the container, and done before
                // SetItem so its dependencies are in place.
                _di.Inject(description);
                description.SetItem(storage.Cells[i].Thing);
            }
        }

        public void RefreshDescription(IStorage storage)
        {
            // Returns without doing anything when Set has not run or the cell count has changed,
            // since the indexes would no longer line up.
            if (_descriptions == null || _descriptions.Count != storage.Cells.Length)
                return;

            for (var i = 0; i < storage.Cells.Length; i++)
            {
                _descriptions[i].SetItem(storage.Cells[i].Thing);
            }
        }

        private void ClearDescriptions()
        {
            for (var i = 0; i < _descriptions.Count; i++)
            {
                Destroy(_descriptions[i]);
            }
            
            _descriptions.Clear();
        }

        public override void Unlisten()
        {
            _onTakeAll.Unlisten();
            _onDouble.Unlisten();
            _inventory.Unlisten();
        }

        public void Listen(string header, Sprite sprite, Action onTakeAll, 
            Action onDouble, Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag, 
            UIDragItem dragItem, string button = "", string description = "")
        {
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);
            
            // A custom button key switches the button text and description to the alternate set;
            // otherwise the collect-all defaults are used.
            if (!LinqExtensions.IsEmpty(button))
            {
                _button.Set("Buttons", button);
                _description.Set("Interface", "ContainerOpened.Description4");
            }
            else
            {
                _button.Set("Station", "Chest.CollectAll");
                _description.Set("Interface", "ContainerOpened.Description");
            }
            
            // This overrides the description chosen above: the caller's description key is used if
            // given, otherwise the default key.
            var descType = "ContainerOpened.Description";

            if (!LinqExtensions.IsEmpty(description))
                descType = description;
            
            _description.Set("Interface", descType);
            _image.preserveAspect = !LinqExtensions.IsEmpty(button);
            _onTakeAll.Listen(onTakeAll);
            _onDouble.Listen(onDouble);
            _header.text = header;
            
            _image.sprite = sprite;
            _smallImage.gameObject.SetActive(false);
            // A null sprite makes the image fully transparent instead of drawing a plain white
            // rectangle.
            _image.color = sprite == null ? new Color(1, 1, 1, 0) : new Color(1, 1, 1, 1);
        }

        public void Refresh()
        {
            _inventory.Refresh();
        }

        public void ShowVideoButton(bool cond)
        {
            _onDouble.gameObject.SetActive(cond);
        }

        public void SetSmallImage(string sprite)
        {
            UISupport.SetSprite(_smallImage, sprite);
            _smallImage.gameObject.SetActive(true);
        }

        public void SetDoubleCost(int cost)
        {
            // A negative cost hides the double button and changes nothing else; zero selects the
            // video variant, and any positive cost shows the dublons variant with the amount.
            if (cost < 0)
            {
                _onDouble.gameObject.SetActive(false);
                return;
            }
            
            _forVideoDouble.SetActive(cost == 0);
            _forDublonsDouble.SetActive(cost != 0);
            _costDouble.gameObject.SetActive(cost != 0);
            
            _costDouble.text = cost.ToString();
        }
    }
}
