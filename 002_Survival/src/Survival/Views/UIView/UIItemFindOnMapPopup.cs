/*
 * Alert popup that adds an item icon and a background to UIAlertPopup, each set by sprite name
 * through UISupport.SetSprite.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Survival.Views.UIView
{
    public class UIItemFindOnMapPopup : UIAlertPopup
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;

        public void SetIcon(string icon, string background)
        {
            UISupport.SetSprite(_icon, icon);
            UISupport.SetSprite(_background, background);
        }
    }
}
