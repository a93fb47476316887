/*
 * Large shop cell that adds an icon and a row of item slots to the shared cell fields. Each slot
 * up to the item count shows an item with its quantity, and the remaining slots are hidden.
 */
using System;
using Other.UISupport;
using Survival.Views.HintStatus;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.ModernShop {
    public class ModernShopBigCellView : ModernShopBaseCellView {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private UIUpgradableResultSlot[] _slots;

        [Inject] 
        private DiContainer _di;

        protected override void Set(Data data) {
            UISupport.SetSprite(_icon, data.Icon);
            // Items beyond the number of slots are not shown.
            for (int i = 0; i < _slots.Length; i++) {
                if (i < data.Items.Count) {
                    _slots[i].Set(data.Items[i], data.Quantity[i], false);
                    _slots[i].gameObject.SetActive(true);
                    // For non-craft offers, each shown slot gets a hint component. It is created
                    // with AddComponent, so Zenject does not inject it, and the container injects
                    // it explicitly.
                    if (!data.IsCraft) {
                        HintStatusComponent hintStatusComponent = _slots[i].gameObject.AddComponent<HintStatusComponent>();
                        
                        hintStatusComponent.Set(data.Items[i].Uid.Uid, _slots[i].transform, new Vector3(-45, 0, 0), HintStatusManager.HintDirection.Left);

                        _di.Inject(hintStatusComponent);
                    }
                }  else {
                    _slots[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
