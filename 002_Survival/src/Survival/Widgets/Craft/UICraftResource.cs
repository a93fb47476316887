/*
 * Set shows the icon, background and count and colours the count. ShowEmpty clears the icon and
 * text for an unused slot, and a later Set enables the icon again.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.Craft
{
    /// <summary>
    /// Ingredient of a recipe: its icon and "have/need", red while there is not enough.
    /// </summary>
    public class UICraftResource : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;
        [SerializeField] private Text _amount;
        [SerializeField] private Color _enough = Color.white;
        [SerializeField] private Color _notEnough = Color.red;

        public void Set(string icon, string background, int require, int total)
        {
            _icon.enabled = true;
            _icon.SetSprite(icon);
            _background.SetSprite(background);
            // The held amount comes first: total 3 with require 5 shows "3/5" in the not-enough
            // colour, and equal counts use the enough colour.
            _amount.text = total + "/" + require;
            _amount.color = total < require ? _notEnough : _enough;
        }

        public void ShowEmpty()
        {
            _icon.sprite = null;
            _icon.enabled = false;
            _amount.text = string.Empty;
        }
    }
}
