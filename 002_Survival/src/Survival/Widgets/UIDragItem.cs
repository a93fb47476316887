using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// The icon that follows the finger while an item is dragged out of a cell; it knows the cell
    /// the drag started from, so the cell it is dropped on can tell a drop from a plain tap.
    /// </summary>
    public class UIDragItem : MonoBehaviour
    {
        [SerializeField] private Image _icon;

        public UIDragItemCell Source { get; private set; }

        public bool IsDragging => Source != null;

        public void Begin(UIDragItemCell source, Sprite icon, Vector3 position)
        {
            Source = source;
            if (_icon != null)
            {
                _icon.sprite = icon;
            }

            transform.position = position;
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
        }

        public void Move(Vector3 position)
        {
            transform.position = position;
        }

        public void End()
        {
            Source = null;
            gameObject.SetActive(false);
        }
    }
}
