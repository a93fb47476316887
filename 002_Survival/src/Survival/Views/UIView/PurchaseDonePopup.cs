/*
 * Popup confirming a finished purchase, shown through SlidingWindowPrefab. Set picks one of two
 * layouts: a money block with just the count, or an item block with a name and a count. Both
 * layouts share the icon.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Other.UISupport;

namespace Survival.Views.UIView
{
    public class PurchaseDonePopup : SlidingWindowPrefab 
    {
        [SerializeField] private UISimpleButton _close;

        [SerializeField] private UISimpleButton _ok;

        [SerializeField] private Image _icon;

        [SerializeField, Header("Деньги")] private GameObject _moneyBlock;

        [SerializeField] private Text _count;

        [SerializeField] private Text _freeCount;

        [SerializeField, Header("Предметы")] private GameObject _itemBlock;

        [SerializeField] private Text _nameItem;

        [SerializeField] private Text _countItem;

        /// <summary>
        /// Close and OK take separate callbacks, and neither is tied to the base window's close
        /// hook.
        /// </summary>
        public void Listen(Action onOk, Action onClose)
        {
            _close.Listen(onClose);
            _ok.Listen(onOk);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _ok.Unlisten();
        }

        public void Set(string icon, int count, bool money, string itemName = "")
        {
            // icon is a string handed to UISupport.SetSprite to fill the image.
            UISupport.SetSprite(_icon, icon);
            // Exactly one of the two blocks is active after this call.
            _moneyBlock.SetActive(money);
            _itemBlock.SetActive(!money);

            if (money)
            {
                _count.text = count.ToString();
            }
            else
            {
                // itemName is used only in the item layout; for money it is ignored.
                _nameItem.text = itemName;
                _countItem.text = count.ToString();
            }
        }
    }
}
