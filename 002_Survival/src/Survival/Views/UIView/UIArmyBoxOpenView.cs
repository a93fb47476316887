/*
 * Window for opening a box. The open button is styled for video or for coins. Each prize added
 * takes the place of the next placeholder cell in order and grows in from five times its size.
 * ClearPrizes destroys the prize slots and shows the placeholders again. ListenWindow and
 * UnlistenWindow manage the buttons, while Unlisten does nothing.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
	public class UIArmyBoxOpenView : AbstractWindowPrefab, IPopUp
	{
		[SerializeField] private UISimpleButton[] _close;
		[SerializeField, Header("Кнопка открыть")] private UISimpleButton _open;
		[SerializeField] private GameObject _forVideo;
		[SerializeField] private GameObject _forCoins;
		[SerializeField] private Text _textVideoShow;
		[SerializeField] private Text _cost;

		[SerializeField, Header("Ячейки")] private Image[] _cells;

		[SerializeField] private UIUpgradableResultSlot _prefabItemSlot;
		[SerializeField] private Transform _layout;
		private int _framePause;
		/// <summary>
		/// Prize slots in the order they were added; index n matches placeholder _cells[n].
		/// </summary>
		private List<UIUpgradableResultSlot> _prizes;

		public void ListenWindow(Action onClose, Action onOpen)
		{
			foreach (var button in _close)
				button.Listen(onClose);

			_open.Listen(onOpen);
		}

		public void ClearPrizes()
		{
			if (_prizes == null || _prizes.Count == 0)
				return;

			for (int i = 0; i < _prizes.Count; i++)
			{
				// Prize i replaced cell i, so cell i is shown again.
				Destroy(_prizes[i].gameObject);
				_cells[i].gameObject.SetActive(true);
			}

			_prizes.Clear();
		}

		public void SetCoinsButton(bool forCoins, int cost = 0)
		{
			_forVideo.SetActive(!forCoins);
			_forCoins.SetActive(forCoins);
			// The cost text is written for the video style too, so there it shows the default 0.
			_cost.text = cost.ToString();
			_textVideoShow.gameObject.SetActive(!forCoins);
		}

		public void ShowOpenButton(bool show)
		{
			_open.gameObject.SetActive(show);
		}

		public void AddPrizeForShow(Things.Models.Item item, int count)
		{
			if (_prizes == null)
				_prizes = new List<UIUpgradableResultSlot>();

			// There must be fewer prizes so far than placeholder cells, or the index is out of
			// range. For example, the third prize hides _cells[2].
			_cells[_prizes.Count].gameObject.SetActive(false);
			var slot =
				UnityEngine.Object.Instantiate(_prefabItemSlot, _layout, false);
			// Placed at the same sibling index as the hidden placeholder so the layout keeps its
			// order.
			slot.transform.SetSiblingIndex(_prizes.Count);
			slot.Set(item, count, true, -1);
			_prizes.Add(slot);
			// Starts at five times normal size, and DOTween shrinks it to full size over one
			// second.
			slot.gameObject.transform.localScale = new Vector3(5,5,5);
			slot.gameObject.transform.DOScale(Vector3.one,1f);
		}

		public void UnlistenWindow()
		{
			foreach (var button in _close)
				button.Unlisten();
			_open.Unlisten();
		}

		/// <summary>
		/// The buttons are released by UnlistenWindow, not here.
		/// </summary>
		public override void Unlisten()
		{
		}
	}
}
