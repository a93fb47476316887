/*
 * Animates a prize reel. CreateCell fills the reel with instances, RotateCells lays them out and
 * starts scrolling left, and Update slows the reel until a chosen cell reaches the centre, then
 * invokes the end callback. EndRotate shows the won item in a separate cell, and ClearCells
 * destroys the reel before it is refilled.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using ToJ;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
	public class SuperboxWindowReceivePrize : SlidingWindowPrefab, IPopUp
	{
		[SerializeField] private UISimpleButton _onTakeButton;
		
		[SerializeField] private SuperboxReceivePrizeCell _cellPrefab; 
		[SerializeField] private Transform _placeForCells;
		[SerializeField] private SuperboxReceivePrizeCell _takeCell;
		[SerializeField] private Text _nameTakeItemText;
		[SerializeField] private ToJ.Mask _mask;
		
		[Header("Настройки")]
		[SerializeField] private float _startSpeed;
		[SerializeField] private float _speedDown1;
		[SerializeField] private float _speedDown2;
		
		private List<SuperboxReceivePrizeCell> _cells;

		private bool _isRotate;
		
		private float _startTime;
		private float _speed;
		private float _distance;
		private float _beginDistance;

		private int _circleCount;
		private Action _onEnd;
		
		public void CreateCell(string icon, int amount)
		{
			var cell = Instantiate(_cellPrefab, _placeForCells, false);
			cell.Set(icon, amount);
			cell.transform.localPosition = Vector3.zero;

			// The list is created lazily, so RotateCells needs at least one CreateCell call first.
			if (_cells == null)
			{
				_cells = new List<SuperboxReceivePrizeCell>();
			}
			_cells.Add(cell);
		}

		public void ClearCells()
		{
			_takeCell.gameObject.SetActive(false);
			if (_cells == null)
			{
				return;
			}
			
			for (var i = 0; i < _cells.Count; i++)
			{
				Destroy(_cells[i].gameObject);
			}
			
			_cells.Clear();
		}

		public void ShowButton(bool show)
		{
			_onTakeButton.gameObject.SetActive(show);
		}

		public void Listen(Action onTake)
		{
			_onTakeButton.Listen(onTake);
		}

		public override void Unlisten()
		{
			_onTakeButton.Unlisten();
		}
		
		public void RotateCells(string stopItem, int stopAmount, Action onEnd)
		{
			_onEnd = onEnd;
			
			for (var i = 0; i < _cells.Count; i++)
			{
				// Cell j ends up at x = (j - 6) * 194, one 194-unit step per cell; e.g. with 30
				// cells, cell 0 sits at -1164 and cell 29 at 4462.
				_cells[_cells.Count - i - 1].transform.localPosition = new Vector2((_cells.Count - 7)* 194 - i * 194 , 0);
			}

			var index = FindNearlyLast(stopItem, stopAmount);
			// Scrolling this far brings the chosen cell to x 0, offset by a random -70 to 69 so it
			// stops slightly off-centre; e.g. index 25 gives 3686 plus the offset.
			_distance = (index - 6) * 194  + UnityEngine.Random.Range(-70, 70);
			_beginDistance = _distance;
			_speed = -_startSpeed;
			_isRotate = true;
		}

		private int FindNearlyLast(string item, int amount)
		{
			var count = 0;
			// Scans from the end and skips the first match, so it returns the second-to-last
			// matching cell, or 0 when fewer than two cells match.
			for (var i = _cells.Count - 1; i >= 0; i--)
			{
				if (_cells[i].GetIcon() == item && _cells[i].GetAmount() == amount)
				{
					if (count == 0)
					{
						count++;
						continue;
					}

					return i;
				}
			}

			return 0;
		}

		private void Update()
		{
			if (!_isRotate)
			{
				return;
			}

			// Farther than 16 cells (3104 units) from the stop, speed holds; closer, it decays by
			// _speedDown1 per second while faster than 300, and within two cells (388) it also
			// decays regardless of speed.
			if (_distance < 3104 && _speed < -300)
			{
				_speed -= _speed * _speedDown1 * Time.deltaTime;
			}

			if (_distance < 388)
			{
				_speed -= _speed * _speedDown1 * Time.deltaTime;
			}

			// Speed never falls below 15 units per second, so the remaining distance always
			// reaches zero.
			if (_speed > -15)
			{
				_speed = -15;
			}

			for (var i = 0; i < _cells.Count; i++)
			{
				_cells[i].transform.localPosition = new Vector2(_cells[i].transform.localPosition.x + _speed * Time.deltaTime, 0);
			}

			// Speed is negative for leftward motion, so its absolute value is subtracted from the
			// remaining distance.
			_distance -= Mathf.Abs(_speed * Time.deltaTime);

			if (_distance <= 0)
			{
				_isRotate = false;
				_onEnd.Invoke();
			}
		}

		private int GetMinXCell()
		{
			var minX = _cells[0].transform.localPosition.x;
			var index = 0;
			
			for (var i = 1; i < _cells.Count; i++)
			{
				if (_cells[i].transform.localPosition.x <= minX)
				{
					minX = _cells[i].transform.localPosition.x;
					index = i;
				}
			}

			return index;
		}

		public void EndRotate(string icon, int quantity, string name)
		{
			_takeCell.gameObject.SetActive(true);
			_takeCell.Set(icon, quantity);
			_nameTakeItemText.text = name;
		}

		public void MaskEnabled(bool state)
		{
			_mask.IsMaskingEnabled = state;
		}
	}
}
