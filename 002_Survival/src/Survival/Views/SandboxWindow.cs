/*
 * A sliding pop-up with play and close buttons that passes both clicks to the caller's callbacks.
 */
using System;
using Acme.Gui.Interfaces;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views
{
	public class SandboxWindow : SlidingWindowPrefab, IPopUp
	{
		[SerializeField] private UISimpleButton _playButton;
		[SerializeField] private UISimpleButton _closeButton;
		
		public void Listen(Action onClose, Action onPlay)
		{
			// onClose is wired both to the button and to the base window's own close path, so
			// either one closes the window.
			_closeButton.Listen(onClose);
			ListenClose(onClose);
			_playButton.Listen(onPlay);
		}

		public override void Unlisten()
		{
			_closeButton.Unlisten();
			_playButton.Unlisten();
		}
	}
}
