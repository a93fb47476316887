/*
 * Turns touch input into photo-camera control. Listen takes the stick from the move object and the
 * touchpad from the look object. It sends the stick's two axes to the joystick's Sideways and
 * UpDown, sends the touchpad's axes to Yaw and Pitch, and hooks up the action and home buttons.
 * Unlisten stops both pads, unsubscribes the move object through IJoypad and releases the buttons.
 * It relies on the pads that Listen stored, so Listen has to run first.
 */
using System;
using Survival.PhotoMode.Camera;
using UnityEngine;
using Acme.Gui.Abstractions;
using Acme.Interfaces;
using Acme.Joys;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;

namespace Survival.PhotoMode
{
    public class UIPhotoModeView : AbstractWindowPrefab
    {
        [SerializeField] 
        private GameObject _move;
        
        [SerializeField] 
        private GameObject _look;

        [SerializeField]
        private UISimpleButton _action;

        [SerializeField]
        private UISimpleButton _home;

        public UITouchpad LookTouchpad { get; private set; }
        public UIStick MoveTouchpad { get; private set; }

        public void Listen(Action onAction, Action onHome, Survival.PhotoMode.Camera.Controllers.Joystick joystick)
        {
            MoveTouchpad = _move.GetComponent<UIStick>();
            if (_move == null)
            {
                return;
            }
            
            LookTouchpad = _look.GetComponent<UITouchpad>();
            if (_look == null)
            {
                return;
            }
            
            MoveTouchpad.Listen(joystick.Sideways.Set, joystick.UpDown.Set);
            LookTouchpad.Listen(joystick.Yaw.Set, joystick.Pitch.Set);
            
            _action.Listen(onAction);
            _home.Listen(onHome);
        }

        public override void Unlisten()
        {
            MoveTouchpad.StopMove();
            LookTouchpad.StopMove();
            
            UnlistenIJoypad(_move);

            _action.Unlisten();
            _home.Unlisten();
        }

        /// <summary>
        /// Unity's bool conversion also treats a destroyed object as missing. A missing object and
        /// one without an IJoypad component are both logged and skipped rather than thrown.
        /// </summary>
        private void UnlistenIJoypad(GameObject joystick)
        {
            if (!joystick)
            {
                Debug.LogErrorFormat("[{0}] gameObject == null", GetType());
                return;
            }

            var ui = joystick.GetComponent<IJoypad>();
            if (ui == null)
            {
                Debug.LogErrorFormat("[{0}] IJoypad == null in {1}", GetType(), joystick.name);
                return;
            }

            ui.Unlisten();
        }
    }
}
