/*
 * Cell that shows one prize of a box. Set displays the icon and amount and remembers both, and the
 * getters return those remembered values.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Survival.Widgets;
using Things.Models;

using Zenject;
using Other.UISupport;

namespace Survival.Views.UIView
{
    public class SuperboxReceivePrizeCell : MonoBehaviour 
    {
        [SerializeField] private Image _iconImage;
        [SerializeField] private Text _amountText;

        private string _icon;
        private int _amount;

        public void Set(string icon, int amount)
        {
            // Stored so the getters return the values given to Set rather than reading the UI.
            _icon = icon;
            _amount = amount;
            UISupport.SetSprite(_iconImage, icon);
            _amountText.text = amount.ToString();
        }

        public string GetIcon()
        {
            return _icon;
        }

        public int GetAmount()
        {
            return _amount;
        }
    }
}
