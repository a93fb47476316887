/*
 * Binds one screen cell to an index in a storage and turns pointer events into calls on its
 * listeners and on a UIDragItem shared with the other cells. Set and Clear redraw the cell from a
 * storage cell and record whether it holds an item, which gates starting a drag and the amount
 * hint of SetBackground. The _dragged flag is cleared on pointer down and set when a drag starts;
 * together with the event's own dragging flag, it keeps a press that became a drag from also
 * reporting a tap. The drop side compares against the shared icon's source, so dropping back on
 * the starting cell reports nothing.
 */
using System;
using Containers;
using Containers.Models;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Cells_Controllers
{
    /// <summary>
    /// One cell of a storage on screen. A tap reports (index, storage) to the click listener,
    /// which selects the cell or puts the selected items into it. Dragging an item out first
    /// selects its cell the same way (unless it is selected already), and dropping it on another
    /// cell reports that cell to the target's drag listener, which puts the selected items there.
    /// </summary>
    public class UIDragItemCell : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IBeginDragHandler,
        IDragHandler, IEndDragHandler, IDropHandler
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;
        [SerializeField] private Sprite _defaultBackground;
        [SerializeField] private Text _amount;
        [SerializeField] private Image _durability;
        [SerializeField] private GameObject _selected;
        [SerializeField] private GameObject _blink;

        private int _index;
        private IStorage _storage;
        private Action<int, IStorage> _onClick;
        private Action<int, IStorage> _onDrag;
        private UIDragItem _dragItem;
        private Action _onBeginDrag;
        private Action<GameObject> _onEndDrag;
        private Action _onSet;
        private bool _isItem;
        private bool _dragged;

        /// <summary>
        /// The index is this cell's position in the storage's Cells array and is passed back
        /// unchanged, with the storage, to both listeners. A null dragItem means drags never start
        /// from this cell.
        /// </summary>
        public void Listen(int index, Action<int, IStorage> onClick, Action<int, IStorage> onDrag, UIDragItem dragItem,
            IStorage storage)
        {
            _index = index;
            _onClick = onClick;
            _onDrag = onDrag;
            _dragItem = dragItem;
            _storage = storage;
        }

        /// <summary>
        /// After this, taps report nothing and drags return early because the drag icon is gone.
        /// The begin/end drag and set listeners stay until their own Unlisten calls.
        /// </summary>
        public void Unlisten()
        {
            _onClick = null;
            _onDrag = null;
            _dragItem = null;
            _storage = null;
        }

        /// <summary>
        /// onBegin runs when a drag starts here, onEnd when it ends, with the object under the
        /// finger (null over nothing).
        /// </summary>
        public void ListenEndDrag(Action onBegin, Action<GameObject> onEnd)
        {
            _onBeginDrag = onBegin;
            _onEndDrag = onEnd;
        }

        public void UnlistenEndDrag()
        {
            _onBeginDrag = null;
            _onEndDrag = null;
        }

        /// <summary>
        /// The listener runs each time an item is put into the cell.
        /// </summary>
        public void ListenSet(Action onSet)
        {
            _onSet = onSet;
        }

        public void UnlistenSet()
        {
            _onSet = null;
        }

        public bool IsItem()
        {
            return _isItem;
        }

        /// <summary>
        /// The amount shows only for stacks above 1: quantity 1 hides it, quantity 5 shows "5". The
        /// durability bar shows only when the thing's durability is above 0, filled to the cell's
        /// percent. The set listener runs after the visuals are updated.
        /// </summary>
        public void Set(Cell cell)
        {
            _isItem = true;
            ShowIcon(cell.Thing.Icon);
            if (_amount != null)
            {
                _amount.text = cell.Quantity.ToString();
                _amount.gameObject.SetActive(cell.Quantity > 1);
            }

            if (_durability != null)
            {
                var wears = cell.Thing.Durability > 0;
                _durability.fillAmount = wears ? cell.DurabilityPercent : 0f;
                _durability.gameObject.SetActive(wears);
            }

            _onSet?.Invoke();
        }

        /// <summary>
        /// The set listener is not called here.
        /// </summary>
        public void Clear()
        {
            _isItem = false;
            ShowIcon(null);
            if (_amount != null)
            {
                _amount.gameObject.SetActive(false);
            }

            if (_durability != null)
            {
                _durability.gameObject.SetActive(false);
            }

            // Dropping the frame keeps an emptied cell from still looking selected.
            Deselect();
        }

        public void SetBackground(string sprite)
        {
            _background.SetSprite(sprite);
        }

        /// <summary>
        /// The background shows what belongs here, with the amount wanted (a recipe's input).
        /// </summary>
        public void SetBackground(string sprite, string amount)
        {
            SetBackground(sprite);
            // The amount hint goes only on an empty cell; over an item, the real quantity keeps
            // the text.
            if (_amount != null && !_isItem)
            {
                _amount.text = amount;
                _amount.gameObject.SetActive(true);
            }
        }

        public void ClearBackground()
        {
            // Only the sprite is restored; an amount hint from SetBackground stays until Set or
            // Clear changes it.
            if (_background != null)
            {
                _background.sprite = _defaultBackground;
            }
        }

        public void Select()
        {
            SetActive(_selected, true);
        }

        public void Deselect()
        {
            SetActive(_selected, false);
        }

        public void SetBlink(bool blink)
        {
            SetActive(_blink, blink);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Each new press starts as a possible tap.
            _dragged = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A press that turned into a drag reports no tap.
            if (_dragged || eventData != null && eventData.dragging)
            {
                return;
            }

            _onClick?.Invoke(_index, _storage);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Empty cells, or cells with no drag icon, start no drag; _dragged stays false, so
            // their click still reports a tap.
            if (!_isItem || _dragItem == null)
            {
                return;
            }

            _dragged = true;
            _onBeginDrag?.Invoke();
            // The bounds check covers an index beyond the storage's cells. For example, dragging
            // unselected cell 3 first reports (3, storage) like a tap, so the listener selects it
            // before the icon appears; an already selected cell skips this, so the drag carries
            // the current selection.
            var selected = _storage != null && _index < _storage.Cells.Length && _storage.Cells[_index].Selected;
            if (!selected)
            {
                _onClick?.Invoke(_index, _storage);
            }

            // The icon copies the cell's current sprite; without pointer data it starts at the
            // cell's own position.
            _dragItem.Begin(this, _icon != null ? _icon.sprite : null,
                eventData != null ? (Vector3)eventData.position : transform.position);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Only the cell that started the drag moves the icon.
            if (_dragItem != null && _dragItem.Source == this && eventData != null)
            {
                _dragItem.Move(eventData.position);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // This is cleared before the source check, so every drag end resets it.
            _dragged = false;
            if (_dragItem == null || _dragItem.Source != this)
            {
                return;
            }

            // Hides the shared icon and clears its source. The end listener then gets the object
            // the pointer ended over, or null.
            _dragItem.End();
            _onEndDrag?.Invoke(eventData != null ? eventData.pointerCurrentRaycast.gameObject : null);
        }

        public void OnDrop(PointerEventData eventData)
        {
            // Another cell's drag in progress makes this cell the drop target; its index goes to
            // the drag listener.
            if (_dragItem != null && _dragItem.IsDragging && _dragItem.Source != this)
            {
                _onDrag?.Invoke(_index, _storage);
            }
        }

        private void ShowIcon(string sprite)
        {
            if (_icon == null)
            {
                return;
            }

            // A null sprite name clears and hides the icon instead of looking one up.
            _icon.sprite = sprite == null ? null : UISupport.GetSprite(sprite);
            _icon.enabled = sprite != null;
        }

        private static void SetActive(GameObject target, bool active)
        {
            if (target != null)
            {
                target.SetActive(active);
            }
        }
    }
}
