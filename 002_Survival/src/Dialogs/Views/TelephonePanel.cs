/*
 * The incoming-call panel used by DialogWindowView: Show sets the caller's icon and name, and the
 * take-call button invokes the callback given to Listen.
 */
using System;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Dialogs.Views
{
    public class TelephonePanel : MonoBehaviour 
    {
        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Text _name;
        
        [SerializeField]
        private UISimpleButton _takeCall;
        
        public void Listen(Action onTakeCall)
        {
            _takeCall.Listen(onTakeCall);
        }
        
        public void Unlisten()
        {
            _takeCall.Unlisten();
        }

        public void Show(string icon, string name)
        {
            UISupport.SetSprite(_icon, icon);
            _name.text = name;
        }
    }
}
