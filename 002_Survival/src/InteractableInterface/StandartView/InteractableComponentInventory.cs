/*
 * Inventory element that guides the player with the injected InteractableSelecterInventory object
 * instead of the shared selecter. Set supplies the uid and the tween target. OnStart then
 * snapshots the uid and Path. OnClick reports that snapshot to the press listener. Select shows
 * the selecter at this element and tweens it to the target. Deselect kills the tween and hides the
 * selecter.
 */
using System;
using DG.Tweening;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.Signals;
using UnityEngine;
using Zenject;

namespace InteractableInterface.StandartView
{
	public class InteractableComponentInventory : MonoBehaviour, IInteractableComponent
	{
		private Transform _parent;
		[Inject] private UnregisterInteractable _unregister;
		[Inject] private InteractableSelecterInventory _selecterInventory;
		public Action<string, string> _onPress;

		private Transform _target;
		private string _uid;
		private string _path;

		public string ComponentUid { get; private set; }
		public string Path { get; set; }
		public bool IsCustomizedSelect { get { return true; } }
		public InteractableViewType Type { get { return InteractableViewType.Square; } }
		public InteractableHandForcedDirection ForcedDirection { get { return InteractableHandForcedDirection.None; } }
		public bool ParentUp { get; }
		public bool WithShadow
		{
			get { return false; }
			set { }
		}

		public bool IsSelected { get; set; }

		public void Listen(Action<string, string> onPress)
		{
			_onPress = onPress;
		}
		public void Unlisten()
		{
			_onPress = null;
		}

		public void Select()
		{
			Debug.Log("[InteractableSelecteInventory] Select");
            _selecterInventory.gameObject.SetActive(true);
            _selecterInventory.transform.DOKill();
			_selecterInventory.transform.position = transform.position;
			// OnComplete calls Select again, so the move restarts from this element every 2
			// seconds until Deselect kills the tween. _target must have been given by Set before
			// this runs.
			_selecterInventory.transform.DOMove(_target.position, 2f).SetEase(Ease.OutBounce).OnComplete(Select);
		}

		public void Deselect()
		{
			Debug.Log("[InteractableSelecteInventory] Deselect");
			_selecterInventory.transform.DOKill();
            _selecterInventory.gameObject.SetActive(false);
		}
		/// <summary>
		/// Left empty; this element's uid comes only from Set.
		/// </summary>
		public void SetComponentUid(string uid)
		{
		}

		public void Set(string uid, Transform target)
		{
			ComponentUid = uid;
			_target = target;
		}
		/// <summary>
		/// Snapshot used by OnClick. It must run after Set and after Path is assigned, or clicks
		/// report the values held at the time of the call, null before any assignment.
		/// </summary>
		internal void OnStart()
		{
			_uid = ComponentUid;
			_path = Path;
		}

		public void OnClick()
		{
			if (_onPress != null)
				_onPress(_path, _uid);
		}
	}
}
