/*
 * Station output slot: Select looks up the cell registered under this exact uid and parks the
 * injected selecter on it with its Finger component disabled. It subscribes a one-shot handler to
 * the cell's set event. That handler reports a press and unsubscribes. Deselect re-enables the
 * Finger and hides the selecter. Unlike the input slot, nothing is tweened, so the selecter stays
 * on the cell without following it.
 */
using System;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.Signals;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace InteractableInterface.StandartView
{
    public class InteractableComponentStationOutput : MonoBehaviour, IInteractableComponent
    {
        private Transform _parent;
        public string Uid;

        [Inject] private UnregisterInteractable _unregister;
        [Inject] private InteractableSelecterInventory _selecter;
        [Inject] private InteractableManager _interactableManager;
        [Inject] private ManufactureManager _manufactureManager;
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
            var taskTransform = _interactableManager.GetComponentTransform(Path, ComponentUid);
            if (taskTransform == null)
            {
                return;
            }

            var cell = taskTransform.GetComponent<UIDragItemCell>();
            // Reports through OnClick and then unsubscribes, so only the first set event after
            // each Select counts.
            cell.ListenSet(() =>
            {
                OnClick();
                cell.UnlistenSet();
            });

            _selecter.gameObject.SetActive(true);
            _selecter.transform.position = taskTransform.position;
            // Re-enabled only by Deselect; the selecter stays without its finger until then.
            _selecter.Finger.enabled = false;
        }

        public void Deselect()
        {
            Debug.Log("[InteractableComponentStationOutput] Deselect");
            _selecter.Finger.enabled = true;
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
        }
    }
}
