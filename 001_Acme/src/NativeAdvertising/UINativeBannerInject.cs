/*
 * Each time this object is enabled and NativeAdvertise is available, it places a fresh copy of the
 * injected banner prefab under itself. It destroys that copy when disabled.
 */
using UnityEngine;
using Zenject;
using Acme.Analytics;

namespace Acme.NativeAdvertising
{
	public class UINativeBannerInject : MonoBehaviour
	{
		[Inject] UINativeBanner _banner;
		[Inject] AnalyticsManager _analytics;

		private UINativeBanner _bannerInstanced;

		private void OnEnable()
		{
			if(NativeAdvertise.IsAvailable)
			{
				_bannerInstanced = Instantiate(_banner, transform, false);
				_bannerInstanced.transform.localPosition = Vector3.zero;

				RectTransform rect = (RectTransform)_bannerInstanced.transform;

				// Zero offsets stretch the copy to fill exactly the area its anchors define inside
				// the parent.
				rect.offsetMax = Vector2.zero;
				rect.offsetMin = Vector2.zero;
			}
		}

		private void OnDisable()
		{
			if(_bannerInstanced)
			{
				Destroy(_bannerInstanced.gameObject);
			}
		}
	}
}
