/*
 * Photo-mode camera: CameraData holds the shot parameters, which CameraManager loads at Awake and
 * saves on destroy through the data service. Listen shares that one CameraData instance with a
 * SphereMove, which edits it from joystick feedback, and with the CameraView, which applies it
 * every frame; it then centres the shot on the player. Show toggles the rig and swaps which
 * cameras render, and GetPhoto renders a screen-sized shot stamped with a watermark.
 */
using Acme.Cloud.DataService.Interfaces;
using Survival.PhotoMode.Camera.Controllers;
using Survival.Models;
using Survival.Views;
using UnityEngine;
using Zenject;
using CameraControllers = Survival.PhotoMode.Camera.Controllers.CameraControllers;

namespace Survival.PhotoMode.Camera
{
	/// <summary>
	/// Defaults: rotated 20 degrees about the x axis, shoulder at -6, centred at (1, 0, 1),
	/// perspective projection. The is* flags choose which fields CameraView applies.
	/// </summary>
	[System.Serializable]
	public class CameraData
	{
		public bool isCenter = true;
		public bool isRotation = true;
		public bool isShoulder = true;

		public bool Orthographic;
		public Vector3 Center;
		public Quaternion Rotation;
		public float Shoulder;
		public CameraControllers Controller;

		public CameraData()
		{
			Rotation = Quaternion.AngleAxis(20f, Vector3.right);
			Shoulder = -6f;
			Center = new Vector3(1f, 0f, 1f);
			Orthographic = false;
		}
	}

	public class CameraManager : MonoBehaviour
	{
		[Inject]
		private readonly IDataService _dataService;

		private string _saveKey;
		
		private UnityEngine.Camera _camera;
		private CameraView _cameraView;
		
		[SerializeField] private Texture2D _watermark;
		[SerializeField] private Texture2D _watermarkMask;

		[SerializeField] private CameraData _cameraData;
		
		private SphereMove _sphereMove;
		private CameraOnOffController _cameraOnOffController;

		private void Awake()
		{
			_saveKey = SettingsPrefs.GetKey("CameraManager");
			
			_camera = GetComponent<UnityEngine.Camera>();
			_cameraView = GetComponent<CameraView>();
			// Deactivating before building the controller keeps this camera out of its snapshot,
			// because FindObjectsOfType skips inactive objects.
			gameObject.SetActive(false);
			
			_cameraOnOffController = new CameraOnOffController(_camera);
			Load();
		}

		private void OnDestroy()
		{
			Save();
		}

		public void Listen(Joystick joystick)
		{
			// Must follow Awake, because Load replaces _cameraData; SphereMove and CameraView then
			// hold the loaded instance.
			_sphereMove = new SphereMove(joystick, _cameraData);
			_cameraView.Listen(_cameraData);

			AttachToPlayer();
		}
		
		public void Show(bool show)
		{
			if (gameObject.active == show)
				return;
			
			gameObject.SetActive(show);
			_cameraOnOffController.Show(show);
		}

		public Texture2D GetPhoto()
		{
			var w = UnityEngine.Screen.width;
			var h = UnityEngine.Screen.height;
			
			var renderTexture = new RenderTexture(w, h, 24);
			_camera.targetTexture = renderTexture;

			var result = new Texture2D(w, h);

			_camera.Render();
			// ReadPixels copies from RenderTexture.active, so the target must be made active
			// first. Both settings are reset afterwards, and the returned texture belongs to the
			// caller.
			RenderTexture.active = renderTexture;
			result.ReadPixels(new Rect(0, 0, w, h), 0, 0);
			
			result = AddWaterMark(ref result, _watermark);
			
			_camera.targetTexture = null;
			RenderTexture.active = null;
			Destroy(renderTexture);
			
			return result;
		}

		/// <summary>
		/// Stamps the watermark into the top-right corner: a 1920x1080 shot with a 200x100 mark
		/// covers x 1720-1919 and y 980-1079. Pixels whose mask is black keep the photo; all others
		/// are overwritten, alpha included, with no blending. If the mask and mark sizes differ,
		/// the image is left untouched.
		/// </summary>
		private Texture2D AddWaterMark(ref Texture2D image, Texture2D watermark)
		{
			var pixels = watermark.GetPixels();
			var mask = _watermarkMask.GetPixels();

			if (mask.Length != pixels.Length) return image;

			var widthW = watermark.width;
			var heightW = watermark.height;

			var widthI = image.width - widthW;
			var heightI = image.height - heightW;

			for (int i = 0; i < pixels.Length; i++)
			{
				Color p = pixels[i];
				if (mask[i].gamma == Color.black) continue;
				
				var value = new Color(p.r, p.g, p.b, p.a);
				var x = widthI + i % widthW;
				var y = heightI + i / widthW;

				image.SetPixel(x, y,value);
			}

			image.Apply();

			return image;
		}
		
		private void Save()
		{
			_dataService.SetObject(_saveKey, _cameraData);
		}

		private void Load()
		{
			_cameraData = _dataService.GetObject(_saveKey, new CameraData());
		}
		
		private void AttachToPlayer()
		{
			var movement = FindObjectOfType<Movement>();
			if (movement == null) return;

			// The centre sits 0.73 below the Movement object's position; if no Movement is found,
			// the loaded value is kept.
			_cameraData.Center = movement.transform.position - Vector3.up * 0.73f;
		}
	}
}
