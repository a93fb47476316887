/*
 * Belt slot element with a fixed square look, no forced direction and no shadow. It has two
 * listener slots. The press callback receives (Path, ComponentUid) on click. The select callback
 * receives only the uid whenever IsSelected is set to true.
 */
using System;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableInterface.StandartView
{
	public class InteractableComponentBelt : MonoBehaviour, IInteractableComponent, IPointerClickHandler
	{
		[SerializeField] private string _uid;
		[SerializeField] private bool _isCustomizedHighlited;

		private Transform _parent;
		[Inject] private UnregisterInteractable _unregister;
		private bool _isSelect;
		public string ComponentUid { get { return _uid; } }
		public string Path { get; set; }
		public bool IsCustomizedSelect { get { return _isCustomizedHighlited; } }
		public InteractableViewType Type { get { return InteractableViewType.Square;} }
		public InteractableHandForcedDirection ForcedDirection { get { return InteractableHandForcedDirection.None; } }
		public bool ParentUp { get; }
		public bool WithShadow
		{
			get { return false; }
			set { }
		}

		public bool IsSelected
		{
			get
			{
				return _isSelect;
			}
			// Setting false only stores the flag. Setting true, including setting it true again,
			// invokes the select callback each time one is registered.
			set
			{
				_isSelect = value;

                if (_isSelect && _onSelect != null) {
                    _onSelect(ComponentUid);
                }
			}
		}

		private Action<string, string> _onPress;
		private Action<string> _onSelect;

		public void Listen(Action<string, string> onPress)
		{
			_onPress = onPress;
		}
		/// <summary>
		/// Clears only the press callback; a select callback set by the other Listen overload stays
		/// registered.
		/// </summary>
		public void Unlisten()
		{
			_onPress = null;
		}

		public void Select()
		{
		}

		public void Deselect()
		{
		}
		public void SetComponentUid(string uid)
		{
			_uid = uid;
		}

		/// <summary>
		/// Overload taking one string: registers the selection callback that IsSelected fires,
		/// separate from the press callback.
		/// </summary>
		public void Listen(Action<string> onSelect)
		{
			_onSelect = onSelect;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
            if (_onPress != null) {
                _onPress(Path, ComponentUid);
            }
		}
	}
}
