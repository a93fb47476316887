/*
 * Swaps rendering between one camera and every camera found when the controller was built. Showing
 * disables the snapshot cameras and enables its own camera; hiding does the reverse. Cameras
 * created later are never touched, and hiding re-enables every snapshot camera whatever its
 * earlier state.
 */
using UnityEngine;

namespace Survival.PhotoMode.Camera
{
	public class CameraOnOffController
	{
		private readonly UnityEngine.Camera _camera;
		private UnityEngine.Camera[] _savedCameras;

		public CameraOnOffController(UnityEngine.Camera сamera)
		{
			_camera = сamera;
			RefreshCameras();
		}
		
		public void Show(bool show)
		{
			if (show) EnableCamera();
			else DisableCamera();
		}
		
		public void DisableCamera()
		{
			ChangeCameraEnabled(false);
		}

		public void EnableCamera()
		{
			ChangeCameraEnabled(true);
		}
		
		private void RefreshCameras()
		{
			_savedCameras = Object.FindObjectsOfType<UnityEngine.Camera>();
		}

		private void ChangeCameraEnabled(bool enable)
		{
			ChangeEnable(_savedCameras, !enable);
			_camera.enabled = enable;
		}
		
		private static void ChangeEnable(UnityEngine.Camera[] cameras, bool enable)
		{
			if (cameras == null) return;
			foreach (var c in cameras)
				c.enabled = enable;
		}
	}
}
