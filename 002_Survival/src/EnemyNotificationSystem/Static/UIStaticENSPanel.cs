/*
 * Panel view for the nearest-enemy marker: it sets the icon sprite, forwards button clicks to one
 * callback, and shows or hides itself, moving to the last sibling so it draws above the other
 * children of its parent.
 */
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Other.UISupport;

namespace EnemyNotificationSystem.Static
{
    public class UIStaticENSPanel : AbstractPanel
    {
        [SerializeField] private Image _icon;
        [SerializeField] private UISimpleButton _button;

        public bool IsActive => gameObject.activeSelf;

        public void Listen(System.Action onLookAt)
        {
            _button.Listen(onLookAt);
        }

        public override void Unlisten()
        {
            _button.Unlisten();
        }

        public void SetIcon(string icon)
        {
            UISupport.SetSprite(_icon, icon);
        }

        public void Show(bool cond)
        {
            gameObject.SetActive(cond);
            transform.SetAsLastSibling();
        }
    }
}
