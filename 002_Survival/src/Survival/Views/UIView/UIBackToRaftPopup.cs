/*
 * Popup offering a return to the raft, with a count of objects shown as count/max. On Start it
 * places itself under the scene's UIHudController.
 */
using System;
using Acme.Gui;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
	public class UIBackToRaftPopup : AbstractWindowPrefab
	{
		[SerializeField] private UISimpleButton _close;
		[SerializeField] private UISimpleButton _cancel;
		[SerializeField] private GameObject _labels;
		[SerializeField] private UISimpleButton _ok;
		[SerializeField] private Text _countObjects;

		private void Start()
		{
			// This expects a UIHudController in the scene; without one it throws.
			transform.parent = FindObjectOfType<UIHudController>().transform;
		}

		public void SetCount(int count, int max)
		{
			// The labels are shown only when max is above zero.
			_labels.SetActive(max > 0);

			if (count >= 0)
			{
				_countObjects.text = count + "/" + max;
			}
			else
			{
				// Negative counts show as zero. For example, (-3, 5) gives "0/5", while (2, 5)
				// gives "2/5".
				_countObjects.text = "0/" + max;
			}
		}

		public void Listen(Action onClose, Action onCancel, Action onOk)
		{
			_close.Listen(onClose);
			ListenClose(onClose);
			_cancel.Listen(onCancel);
			_ok.Listen(onOk);
		}

		public override void Unlisten()
		{
			_close.Unlisten();
			_cancel.Unlisten();
			_ok.Unlisten();
		}
	}
}
