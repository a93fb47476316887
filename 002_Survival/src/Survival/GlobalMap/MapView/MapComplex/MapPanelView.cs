/*
 * Map panel view with a touchpad and home and settings buttons. It moves a camera taken from the
 * scene's MapWindowView, either at once or through a DOTween animation. The camera is found only
 * by the touchpad Listen overload; until then the move methods return quietly.
 */
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapPanelView : AbstractPanel
    {
        [SerializeField] private UITouchpad _touchpad;

        [Header("Кнопочки")] [SerializeField] private UISimpleButton _homeButton;
        [SerializeField] private UISimpleButton _settings;

        private Camera _camera;

        public void Listen(Action<float> onMoveX, Action<float> onMoveY)
        {
            // Looked up on every call. If no MapWindowView exists, the earlier camera, or null, is
            // kept.
            var camera = FindObjectOfType<MapWindowView.MapWindowView>();
            if (camera != null)
                _camera = camera.GetCamera();

            _touchpad.SetSence(0.1f);
            _touchpad.Listen(onMoveX, onMoveY);
        }

        public void Listen(Action onClose, Action onSettings)
        {
            _homeButton.Listen(onClose);
            _settings.Listen(onSettings);
        }

        /// <summary>
        /// Panel-level unlisten does nothing; the controls are released only by UnlistenOnClose.
        /// </summary>
        public override void Unlisten()
        {
        }

        public void UnlistenOnClose()
        {
            _touchpad.Unlisten();
            _homeButton.Unlisten();
            _settings.Unlisten();
        }

        public void MoveCamera(float x, float y)
        {
            if(_camera == null)
                return;
            // Relative shift on x and y; z is kept so the camera's depth stays the same.
            _camera.transform.position = new Vector3(_camera.transform.position.x + x, _camera.transform.position.y + y,
                _camera.transform.position.z);
        }

        public void SetCameraPosition(float x, float y)
        {
            if(_camera == null)
                return;
            _camera.transform.position = new Vector3(x, y, _camera.transform.position.z);
        }

        public void MoveToCameraPosition(Vector3 point)
        {
            MoveToCameraPosition(point.x, point.y);
        }

        public void MoveToCameraPosition(float x, float y)
        {
            if(_camera == null)
                return;
            const float SPEED = 0.75f;
            // Tweens over 0.75 seconds to x,y, keeping the current z.
            _camera.transform.DOMove(new Vector3(x, y, _camera.transform.position.z), SPEED);
        }

        /// <summary>
        /// The camera must have been found by Listen first; unlike the move methods, this getter
        /// does not check for null.
        /// </summary>
        public float GetCameraX()
        {
            return _camera.transform.position.x;
        }

        public float GetCameraY()
        {
            return _camera.transform.position.y;
        }
    }
}
