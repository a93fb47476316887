/*
 * Turns a UI element into a tap target that opens a hint for its uid near an anchor transform,
 * through the injected HintStatusManager. Awake adds a button and looks up optional drag-cell and
 * result-slot components. A click shows an item hint when a result slot is present and a status
 * hint otherwise, and the close callback it passes clears IShowNow again.
 */
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using Zenject;

namespace Survival.Views.HintStatus
{
    public class HintStatusComponent : MonoBehaviour
    {
        [SerializeField]
        private string _uid = null;
        [SerializeField]
        private Transform _point = null;
        [SerializeField]
        private HintStatusManager.HintDirection _direction = HintStatusManager.HintDirection.Under;
        private Vector3 _shift;

        private UISimpleButton _button;
        private UIDragItemCell _cell;
        private UIUpgradableResultSlot _slot;

        [Inject]
        private readonly HintStatusManager _hintStatusManager = null;
        
        [HideInInspector]
        public bool IShowNow = false;

        private void Awake()
        {
            _button = gameObject.AddComponent<UISimpleButton>();
            _cell = GetComponent<UIDragItemCell>();
            _slot = GetComponent<UIUpgradableResultSlot>();
            _button.Listen(Click);
        }

        private void Click()
        {
            // A drag cell that currently holds an item keeps the tap for itself, so no hint opens.
            if (_cell != null && _cell.IsItem()) return;
            IShowNow = true;

            var type = _slot == null? HintStatusView.HintType.Status : HintStatusView.HintType.Item;
            
            if (_hintStatusManager != null)
                _hintStatusManager.Show(_point.position + _shift, _uid, _direction, type, CloseHint);
        }
        
        private void CloseHint()
        {
            IShowNow = false;
        }

        private void OnDisable()
        {
            // Closes whatever hint is open, not only one this component opened.
            if (_hintStatusManager != null)
                _hintStatusManager.Close();
        }

        public void Set(string uid, Transform point, Vector3 shift, HintStatusManager.HintDirection direction)
        {
            _uid = uid;
            _point = point;
            _shift = shift;
            _direction = direction;
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }
    }
}
