using System;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets
{
    /// <summary>
    /// Area that takes an item dragged out of a cell and dropped anywhere on it.
    /// </summary>
    public class ItemDropZone : MonoBehaviour, IDropHandler
    {
        private Action _onDrop;

        public void Listen(Action onDrop)
        {
            _onDrop = onDrop;
        }

        public void Unlisten()
        {
            _onDrop = null;
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (eventData != null && eventData.pointerDrag != null &&
                eventData.pointerDrag.GetComponent<UIDragItemCell>() == null)
            {
                return;
            }

            _onDrop?.Invoke();
        }
    }
}
