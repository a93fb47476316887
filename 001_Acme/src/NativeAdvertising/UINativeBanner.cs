/*
 * Banner that requests a native ad on Start and fills its texts and image through the callbacks it
 * passes in. Showing the texture reports the ad as visible, and a pointer press reports a click. A
 * failure destroys the whole banner object immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Acme.NativeAdvertising
{
	public class UINativeBanner : MonoBehaviour, IPointerDownHandler
	{
		[SerializeField] RawImage _image;
		[SerializeField] Text _title;
		[SerializeField] Text _description;

		private NativeAdvertise _advertise;

		void Start()
		{
			_advertise = NativeAdvertise.Get(SetData, SetTexture, OnFailed);
			StartCoroutine(_advertise.Load());
		}

		void SetData(NativeAdvertiseData data)
		{
			_title.text = data.Title;
			_description.text = data.Description;
		}

		void SetTexture(Texture2D texture)
		{
			_image.texture = texture;
			_image.enabled = true;
			ItVisible();
		}

		public void ItVisible()
		{
			_advertise.ItVisible();
		}

		void OnFailed()
		{
			DestroyImmediate(gameObject);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			_advertise.Click();
		}
	}
}
