/*
 * Applies a shared CameraData each LateUpdate, after Update-time input has changed it: projection
 * always, and rotation, centre and shoulder only when their flags are set. Rotation and centre go
 * to the _center transform, while the shoulder sets only this object's local z. Nothing happens
 * until Listen supplies data.
 */
using UnityEngine;

namespace Survival.PhotoMode.Camera
{
	public class CameraView : MonoBehaviour
	{
		private float Shoulder
		{
			set
			{
				var v = new Vector3(transform.localPosition.x, transform.localPosition.y, value);
				transform.localPosition = v;
			}
		}
		
		private Vector3 Center
		{
			set
			{
				_center.position = value;
			}
		}
		
		private CameraData _cameraData;
		private UnityEngine.Camera _camera;
		[SerializeField] private Transform _center;
		
		private void Awake()
		{
			_camera = gameObject.GetComponent<UnityEngine.Camera>();
			if (_camera == null)
				Debug.LogErrorFormat("[{0}] _camera == null", GetType());
		}

		public void Listen(CameraData cameraData)
		{
			_cameraData = cameraData;
		}

		private void LateUpdate()
		{
			if (_cameraData == null || _center == null)
				return;

			_camera.orthographic = _cameraData.Orthographic;
			
			if (_cameraData.isRotation)
				_center.rotation = _cameraData.Rotation;
			if (_cameraData.isCenter)
				Center = _cameraData.Center;
			if (_cameraData.isShoulder)
				Shoulder = _cameraData.Shoulder;
		}
	}
}
