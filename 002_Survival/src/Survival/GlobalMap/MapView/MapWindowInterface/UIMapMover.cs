/*
 * Drives pinch-to-zoom on the map window's camera and turns the current zoom into a border
 * coefficient. The camera always comes through the injected MapWindowView, and the size that
 * LateUpdate changes is what SizeView and KoefBorder read back.
 */
using Zenject;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapWindowInterface
{
    public class UIMapMover : MonoBehaviour
    {
        [SerializeField] private UnityEngine.Camera _camera;
        [SerializeField] private Vector2[] _koefBorder;

        [SerializeField] 
        private int _zoomMax = 280;
        [SerializeField] 
        private int _zoomMin = 120;
        
        [Inject] private readonly MapWindowView.MapWindowView _mapWindowView;
        private Survival.GlobalMap.MapView.Other.UIMapButton _button;

        /// <summary>
        /// Interpolates between the first two _koefBorder entries by where the zoom sits between
        /// _zoomMin and _zoomMax. With size 200, min 120 and max 280 the factor is 80 / 160 = 0.5,
        /// which gives the midpoint. Vector2.Lerp clamps the factor to 0..1.
        /// </summary>
        public Vector2 KoefBorder {
            get {
                float current = (SizeView - _zoomMin) / (_zoomMax - _zoomMin);
                return Vector2.Lerp(_koefBorder[0], _koefBorder[1], current);
            }
        }

        public float SizeView {
            get {
                if (Camera == null) {
                    Debug.LogErrorFormat("[{0}]| Camera == null\n", GetType());
                    // Returns 1 after logging, so callers still get a number when there is no
                    // camera.
                    return 1f;
                }
                return Camera.orthographicSize;
            }
        }

        UnityEngine.Camera Camera => _mapWindowView == null ? null : _mapWindowView.GetCamera();

        void Start() {
            _camera = Camera;
        }
        
        void LateUpdate() {

            if (Input.touchCount == 2) {
                var touchZero = Input.GetTouch(0);
                var touchOne = Input.GetTouch(1);

                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;


                // This is positive when the fingers move closer, so pinching in enlarges the size
                // and zooms out. A 50-pixel shrink adds 5 before the clamp.
                float deltaMagnitude = prevTouchDeltaMag - touchDeltaMag;

                Camera.orthographicSize += deltaMagnitude * 0.1f;

                Camera.orthographicSize = Mathf.Clamp(Camera.orthographicSize, _zoomMin, _zoomMax);
            }

        }
    }
}
