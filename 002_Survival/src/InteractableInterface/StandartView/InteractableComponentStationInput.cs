/*
 * Station input slot whose highlight points from an inventory cell to this slot. Select finds the
 * cell registered under the same Path with "Input" removed from this uid. It subscribes to that
 * cell's end-of-drag event and tweens the injected selecter from the cell to this slot. Dropping
 * this slot's own GameObject as the dragged object counts as a click. OnClick reports (Path,
 * ComponentUid) and drops the drag subscription.
 */
using System;
using DG.Tweening;
using Survival.Widgets.UI.Cells_Controllers;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.Signals;
using UnityEngine;
using Zenject;

namespace InteractableInterface.StandartView
{
    public class InteractableComponentStationInput : MonoBehaviour, IInteractableComponent
    {
        public string Uid;

        [Inject] private UnregisterInteractable _unregister;
        [Inject] private InteractableSelecterInventory _selecter;
        [Inject] private InteractableManager _interactableManager;
        public string ComponentUid { get; private set; }
        public string Path { get; set; }
        public bool IsCustomizedSelect
        {
            get { return true; }
        }

        public InteractableViewType Type { get { return InteractableViewType.Square; } }
        public InteractableHandForcedDirection ForcedDirection { get { return InteractableHandForcedDirection.None; } }
        public bool ParentUp { get; }
        public bool WithShadow
        {
            get { return false; }
            set { }
        }

        public bool IsSelected { get; set; }

        private Action<string, string> _onPress;

        private UIDragItemCell _cell;

        public void Listen(Action<string, string> onPress)
        {
            _onPress = onPress;
        }

        public void Unlisten()
        {
            _onPress = null;
        }

        public void Select()
        {
            // Example: the uid "SlotInput" looks up "Slot" in the same path. Without a registered
            // transform, nothing is subscribed or shown.
            var cellParent = _interactableManager.GetComponentTransform(Path, ComponentUid.Replace("Input", string.Empty));
            if (cellParent == null)
            {
                return;
            }

            _cell = cellParent.GetComponent<UIDragItemCell>();
            _cell.ListenEndDrag(null, go =>
            {
                // The end-drag callback passes a GameObject; only a match with this slot's own
                // object triggers the click.
                if (gameObject == go)
                {
                    OnClick();
                }
            });

            _selecter.gameObject.SetActive(true);
            _selecter.transform.DOKill();
            _selecter.transform.position = cellParent.position;
            // OnComplete calls Select again, so the lookup, subscription and 2-second bounce
            // repeat until Deselect kills the tween.
            _selecter.transform.DOMove(transform.position, 2f).SetEase(Ease.OutBounce).OnComplete(Select);
        }

        public void Deselect()
        {
            Debug.Log("[InteractableComponentStationInput] Deselect");
            _selecter.transform.DOKill();
            _selecter.gameObject.SetActive(false);
        }

        /// <summary>
        /// Mirrors the uid into the public Uid field as well.
        /// </summary>
        public void SetComponentUid(string uid)
        {
            ComponentUid = uid;
            Uid = ComponentUid;
        }

        public void OnClick()
        {
            if (_onPress == null)
            {
                return;
            }

            _onPress(Path, ComponentUid);
            // The drag subscription is removed only when a listener was notified and Select has
            // found a cell.
            if (_cell)
            {
                _cell.UnlistenEndDrag();
            }
        }
    }
}
