/*
 * Photo result window with share, save and close buttons, a picture slot and an Animator-driven
 * hint. Listen wires the callbacks and also passes the close callback to ListenClose; Unlisten
 * releases the three buttons.
 */
using Survival.Widgets.UI.Button;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.PhotoMode.View
{
	public class TwoButtonView : SlidingWindowPrefab
	{
		[SerializeField] private UISimpleButton _share;
		[SerializeField] private UISimpleButton _save;
		[SerializeField] private UISimpleButton _close;
		[SerializeField] private Image _picture;

		private Animator _hint;
		
		private void Awake()
		{
			_hint = GetComponent<Animator>();
			if (_hint == null)
				Debug.LogErrorFormat("[{0}] can't find animator!", GetType());
		}

		public void Listen(System.Action onShare, System.Action onSave, System.Action onClose)
		{
			_save.Listen(onSave);
			_share.Listen(onShare);
			_close.Listen(onClose);

			ListenClose(onClose);
		}

		
		public void SetImage(Sprite sprite)
		{
			_picture.sprite = sprite;
		}

		/// <summary>
		/// A missing Animator is logged in Awake and makes ShowHint do nothing.
		/// </summary>
		public void ShowHint()
		{
			if (_hint == null)
				return;

			_hint.SetTrigger("Show");
		}

		public override void Unlisten()
		{
			_save.Unlisten();
			_share.Unlisten();
			_close.Unlisten();
		}
	}
}
