/*
 * Queues on-screen notices of item counts and shows them one at a time on pooled element
 * components. Each component slides from a start point into a column of slots. Show merges entries
 * with the same message into one pending count and restarts the coroutine that, every 0.2 seconds,
 * takes the head of the queue when both a free slot and a free component exist. When a component
 * hides, OnHide moves each later component up one slot so the column stays packed from the first
 * slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Survival.Components;
using Survival.Views;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival
{
	public class UIConsoleView : AbstractPanel
	{
		[SerializeField] private Transform[] _points;
		[SerializeField] private List<UIConsoleElementComponent> _elements;
		[SerializeField] private Transform _startPoint;
		
		private Coroutine _routine;
		
		private List<Element> _list = new List<Element>();
		private List<Point> _pointsList = new List<Point>();

		private string _red = "red";
		private string _white = "white";
		private string _lable;

		/// <summary>
		/// Slot indices follow the serialized order of _points, and OnHide relies on each Point's
		/// Index matching its position in the list.
		/// </summary>
		private void Awake()
		{
			var index = 0;
			foreach (var point in _points)
			{
				_pointsList.Add(new Point()
				{
					Index = index,
					transform = point
				});

				index++;
			}
		}

		public void SetLable(string lable)
		{
			_lable = lable;
		}
		
		public void Show(string icon, string message, int count, string background)
		{
			// Matching is by message only, so counts add up (+3 then -5 gives -2) and a later icon
			// or background for the same message is dropped.
			var item = _list.SingleOrDefault(f => f.Message == message);

			if (item != null)
			{
				item.Count += count;	
			}
			else
			{
				_list.Add(new Element()
				{
					Icon = icon,
					Message = message,
					Count = count,
					Background = background
				});
			}

			if (_routine != null)
			{
				StopCoroutine(_routine);
			}

			_routine = StartCoroutine(ShowElements());
		}

		private IEnumerator ShowElements()
		{
			// When no slot or component is free, the loop keeps polling every 0.2 seconds until
			// one frees up.
			while (_list.Count > 0)
			{
				yield return new WaitForSeconds(0.2f);
				var point = GetFreePoint();
				if (point != null)
				{
					var element = _elements.Find(f => f.IsFree);
					if (element != null)
					{
						var data = _list[0];

						// A negative total renders red, e.g. -2 gives "<color=red>-2 x
						// Wood</color>".
						var color = data.Count >= 0 ? _white : _red;
						var text = string.Format("<color={2}>{0} x {1}</color>", data.Count, data.Message, color);
						element.Show(_startPoint.position, data.Icon, text, data.Background, OnHide);
						element.Move(point.transform.position);
						_list.RemoveAt(0);
						point.Element = element;
					}
				}
			}
			_routine = null;
		}

		private void OnHide()
		{
			// Example: slots 0 to 2 hold A, B and C, and A hides; slot 0 takes B, then slot 1, now
			// empty, takes C, and slot 2 is left empty.
			var index = 0;
			foreach (var point in _pointsList)
			{
				if (point.Element == null || point.Element.IsFree)
				{
					point.Element = null;
					index = point.Index + 1;
					if (index == _pointsList.Count)
					{
						return;
					}
					
					var next = _pointsList[index];
					if (next.Element == null)
					{
						continue;
					}
					point.Element = next.Element;
					point.Element.Move(point.transform.position);
					next.Element = null;
				}
			}
		}
		
		private Point GetFreePoint()
		{
			return _pointsList.Find(f => f.Element == null);
		}

		private class Element
		{
			public string Icon;
			public string Background;
			public string Message;
			public int Count;
		}
		
		private class Point
		{
			public int Index;
			public Transform transform;
			public UIConsoleElementComponent Element;
		}
	}
}
