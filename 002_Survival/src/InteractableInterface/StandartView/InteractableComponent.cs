/*
 * Plain clickable UI element whose highlight settings come from serialized inspector fields. A
 * pointer click is forwarded as (Path, ComponentUid) to the single callback stored by Listen.
 * Select and Deselect do nothing here. Because IsCustomizedSelect follows the inspector flag,
 * InteractableView draws the shared selecter when that flag is off, using Type, ForcedDirection,
 * WithShadow and ParentUp.
 */
using System;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InteractableInterface.StandartView
{
	public class InteractableComponent : MonoBehaviour, IInteractableComponent, IPointerClickHandler
	{
		[SerializeField] private string _uid;
		[SerializeField] private bool _isCustomizedHighlited;
		[SerializeField] private InteractableViewType _type;
		[SerializeField] private InteractableHandForcedDirection _forcedDirection;
		[SerializeField] private bool _withParentShadow;
		[SerializeField] private bool _parentUp;

		private Transform _parent;
		private bool _isDown;
		/// <summary>
		/// Only one press callback is held; Listen replaces it and Unlisten clears it, so a click
		/// with no listener is ignored.
		/// </summary>
		private Action< string, string> _onPress;

		public string ComponentUid { get { return _uid; } }
		public string Path { get; set; }
		public bool IsCustomizedSelect { get {return _isCustomizedHighlited;} }
		public InteractableHandForcedDirection ForcedDirection { get { return _forcedDirection; } }
		public bool WithShadow {
			get{ return _withParentShadow;}
			set { _withParentShadow = value;}
		}
		public bool ParentUp { get { return _parentUp;  } }
		public InteractableViewType Type { get { return _type; } }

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
		}

		public void Deselect()
		{
		}
		/// <summary>
		/// Overwrites the serialized uid at runtime, which changes the uid reported on later
		/// clicks.
		/// </summary>
		public void SetComponentUid(string uid)
		{
			_uid = uid;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			OnPress();
		}

		private void OnPress()
		{
            if (_onPress != null) {
                _onPress(Path, ComponentUid);
            }
		}

		public void SetDirection(InteractableHandForcedDirection direction)
		{
			_forcedDirection = direction;
		}
	}
}
