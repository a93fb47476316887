/*
 * Wraps the main camera for world-to-screen conversion and offers a per-axis vector clamp.
 * UiPosition is set once, in the constructor, to the screen centre; integer division means a width
 * of 1919 gives an x of 959.
 */
using UnityEngine;

namespace Survival.Views.Panels
{
    public class UiPointer
    {
        public Vector3 UiPosition { get; private set; }

        private readonly Camera _uiCamera;

        public UiPointer()
        {
            // Camera.main is read once here, so later camera changes are not seen.
            _uiCamera = Camera.main; 
            UiPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return _uiCamera.WorldToScreenPoint(position);
        }

        public static Vector3 ClampVector(Vector3 value, Vector3 min, Vector3 max)
        {
            value.x = Mathf.Clamp(value.x, min.x, max.x);
            value.y = Mathf.Clamp(value.y, min.y, max.y);
            value.z = Mathf.Clamp(value.z, min.z, max.z);
            return value;
        }
    }
}
