/*
 * A sliding window with a left and a right phrase panel and a telephone panel; after each show
 * call only one of the three is activated.
 */
using System;
using Acme.Helpers;
using Survival.Views.UIView;
using UnityEngine;

namespace Dialogs.Views
{
    public class DialogWindowView : SlidingWindowPrefab
    {
        [SerializeField]
        private DialogPanel _leftPanel;

        [SerializeField]
        private DialogPanel _rightPanel;

        [SerializeField]
        private TelephonePanel _telephone;

        /// <summary>
        /// Continue and Close go to both panels, so either side can move the dialog on or end it.
        /// </summary>
        public void Listen(Action onContinue, Action onClose, Action onTakeCall)
        {
            _leftPanel.Listen(onContinue, onClose);
            _rightPanel.Listen(onContinue, onClose);
            _telephone.Listen(onTakeCall);
        }

        public override void Unlisten()
        {
            _leftPanel.Unlisten();
            _rightPanel.Unlisten();
            _telephone.Unlisten();
        }

        /// <summary>
        /// Deactivates the call screen, activates the chosen side and deactivates the other one.
        /// </summary>
        public void ShowPanel(string portrait, string name, string text, bool isLeft, bool isLast)
        {
            _telephone.Deactivate();
            
            if (isLeft)
            {
                _leftPanel.Activate();
                _leftPanel.ShowPanel(portrait, name, text, isLast);
                
                _rightPanel.Deactivate();
                
                return;
            }
            
            _rightPanel.Activate();
            _rightPanel.ShowPanel(portrait, name, text, isLast);
            
            _leftPanel.Deactivate();
        }

        public void ShowTelephone(string icon, string name)
        {
            _leftPanel.Deactivate();
            _rightPanel.Deactivate();
            
            _telephone.Activate();
            _telephone.Show(icon, name);
        }
    }
}
