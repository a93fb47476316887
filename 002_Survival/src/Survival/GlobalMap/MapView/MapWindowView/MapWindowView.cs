/*
 * Root of the map window plus its camera. Awake hides the window, Show switches the object and the
 * camera controller together, and GetCamera hands the camera to other map scripts.
 */
using UnityEngine;
using Survival.PhotoMode.Camera;

namespace Survival.GlobalMap.MapView.MapWindowView {
	public class MapWindowView : MonoBehaviour {
		[SerializeField] private UnityEngine.Camera _myCamera;

		private CameraOnOffController _cameraOnOffController;
		
		void Awake() {
			gameObject.SetActive(false);
			_cameraOnOffController = new CameraOnOffController(_myCamera);
		}

		public UnityEngine.Camera GetCamera() {
			return _myCamera;
		}

		public void Show(bool show) {
			gameObject.SetActive(show);
			_cameraOnOffController.Show(show);
		}
	}
}
