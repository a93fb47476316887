/*
 * No-boat popup view. It shows an upper-cased description and moves itself between the HUD
 * interface and the HUD controller.
 */
using Acme.Gui;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Islands.View.Windows.View
{
    public class NoBoatWindow : UIPopupWindow1Button
    {
        [SerializeField] private Text _description;

        public void SetTextDescription(string text)
        {
            _description.text = text.ToUpper();
        }

        /// <summary>
        /// Returns the window under UIHudInterface. It is paired with SetPopupTransofrm, which
        /// moves it to UIHudController.
        /// </summary>
        public void SetNormalTransform()
        {
            transform.parent = FindObjectOfType<UIHudInterface>().transform;
        }

        public void SetPopupTransofrm()
        {
            transform.parent = FindObjectOfType<UIHudController>().transform;
        }
    }
}
