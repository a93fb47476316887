/*
 * Sliding confirmation popup with yes, no and close buttons, where the no button, the close button
 * and the base window's close handler all run the same no action. Refresh sets the description and
 * the upper-cased header, and the two button-sprite setters switch between a green sprite and a
 * gray inactive sprite.
 */
using System;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class YesNoPopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _description;
        [SerializeField] private Text _header;
        [SerializeField] private UISimpleButton _yesButton;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private UISimpleButton _noButton;

        public void Listen(Action onYes, Action onNo)
        {
            _closeButton.Listen(onNo);
            _noButton.Listen(onNo);
            _yesButton.Listen(onYes);
            ListenClose(onNo);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _noButton.Unlisten();
            _yesButton.Unlisten();
        }

        public void Refresh (string description, string header)
        {
            _description.text = description;
            _header.text = header.ToUpper();
        }

        private void Update()
        {
            // Runs every frame and swaps a few exact description strings for replacement text;
            // other descriptions are left unchanged, and a matching string set by Refresh is
            // overwritten on the next frame.
            if(_description.text == "放弃？")
                _description.text = "您确定要返回吗？";

            if (_description.text == "现在改善这种结构还为时过早。你想现在为15加倍改进它吗？")
                _description.text = "现在改善这种结构还为时过早。你想现在为15金币改进它吗？";
            
            if (_description.text == "现在改善这种结构还为时过早。你想现在为25加倍改进它吗？")
                _description.text = "现在改善这种结构还为时过早。你想现在为25金币改进它吗？";
            
            if (_description.text == "现在改善这种结构还为时过早。你想现在为50加倍改进它吗？")
                _description.text = "现在改善这种结构还为时过早。你想现在为50金币改进它吗？";
            
            if (_description.text == "现在改善这种结构还为时过早。你想现在为100加倍改进它吗？")
                _description.text = "现在改善这种结构还为时过早。你想现在为100金币改进它吗？";
        }

        public void SetGrayButtons(bool isGrayIcons)
        {
            // Uses the gray sprite when isGrayIcons is true, while SetNoGreen uses the opposite
            // sense and shows green when its flag is true.
            UISupport.SetSprite
                (_yesButton.GetComponent<Image>(), isGrayIcons ? "GrayInactive2" : "GreenButton");
        }

        public void SetNoGreen(bool isGreen)
        {
            UISupport.SetSprite
                (_noButton.GetComponent<Image>(), isGreen ? "GreenButton" : "GrayInactive2");
        }
    }
}
