/*
 * HUD panel with one button and a text showing the coin amount; visibility is changed only when it
 * differs.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.ShowFreeCoins
{
    public class ShowFreeCoinsPanel : AbstractPanel
    {
        [SerializeField] private Text _count;
        [SerializeField] private UISimpleButton _button;

        public void Listen(Action onButton)
        {
            _button.Listen(onButton);
        }

        public override void Unlisten()
        {
            _button.Unlisten();
        }

        public void Set(int moneyValue)
        {
            // An amount of 50 is shown as "+50".
            _count.text = $"+{moneyValue}";
        }

        public void Update()
        {
        }

        public void Show(bool cond)
        {
            // Tests activeInHierarchy, so a panel hidden by an inactive parent is still set active
            // when cond is true.
            if (gameObject.activeInHierarchy != cond)
            {
                gameObject.SetActive(cond);
            }
        }
    }
}
