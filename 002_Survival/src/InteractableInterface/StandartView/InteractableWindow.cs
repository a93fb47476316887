/*
 * Window marker that reports its active state. Enabling and disabling both invoke the one update
 * callback set by Listen, and IsActive reads activeInHierarchy.
 */
using System;
using InteractableInterface.Interfaces;
using UnityEngine;

namespace InteractableInterface.StandartView
{
	public class InteractableWindow : MonoBehaviour, IInteractableWindow
	{
		[SerializeField] private string 		_uid;
		private Transform _parent;
		private Action _updateState;

		public string WindowUid { get { return _uid; } }
		public bool IsActive { get { return gameObject.activeInHierarchy; } }
		/// <summary>
		/// Replaces any earlier callback; only one listener is kept.
		/// </summary>
		public void Listen(Action onUpdate)
		{
			_updateState = onUpdate;
		}
		public void Unlisten()
		{
			_updateState = null;
		}
		private void OnEnable ()
		{
			if (_updateState != null) {
				_updateState();
			}
		}

		private void OnDisable()
		{
			if (_updateState != null) { _updateState(); }
		}
	}
}
