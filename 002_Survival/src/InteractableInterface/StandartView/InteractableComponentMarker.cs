/*
 * Map marker element with two alternative highlight objects, one square and one circle. The one
 * shown depends on InteractableType, not on Type, which always reports Square. Select marks the
 * attached marker as always visible and shows the matching view. Deselect hides both views and
 * clears that flag, unless IsAlwaysSelect or the one-shot IsSelect holds the highlight. OnEnable
 * reapplies the state whenever the object is activated again.
 */
using System;
using InteractableInterface.Interfaces;
using Markers.Models;
using InteractableInterface.Models;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InteractableInterface.StandartView
{
	/// <summary>
	/// Map marker element; its id comes from the attached marker, and is the uid set by
	/// SetComponentUid(string) until SetComponentUid(Marker) is called.
	/// </summary>
	public class InteractableComponentMarker : MonoBehaviour, IInteractableComponent, IPointerClickHandler
	{
		[SerializeField] private string _uid;
		[SerializeField] private GameObject _viewSquare;
		[SerializeField] private GameObject _viewCircle;
		/// <summary>
		/// Keeps the highlight on through Deselect; nothing in this class clears it.
		/// </summary>
		[HideInInspector] public bool IsAlwaysSelect;
		/// <summary>
		/// One-shot highlight that also survives Deselect; the first handled click clears it and
		/// deselects.
		/// </summary>
		[HideInInspector] public bool IsSelect;

		private Marker _marker;

        public string ComponentUid { get { return _marker != null ? _marker.SupportUid : _uid; } }
		public string Path { get; set; }
		public bool IsCustomizedSelect {get { return true; } }
		[HideInInspector] public InteractableViewType InteractableType;
		public InteractableViewType Type { get { return InteractableViewType.Square; } }
		public InteractableHandForcedDirection ForcedDirection { get { return InteractableHandForcedDirection.None; } }
		public bool ParentUp { get; }
		public bool WithShadow
		{
			get { return false; }
			set { }
		}

		public bool IsSelected { get; set; }

		private Action<string, string> _onPress;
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
			// Unity's overloaded equality makes this true for an already destroyed component, so
			// late calls are ignored.
			if (this == null || gameObject == null) {
				return;
			}

			_marker.IsAlwaysVisible = true;
			_viewSquare.SetActive(InteractableType == InteractableViewType.Square);
			_viewCircle.SetActive(InteractableType == InteractableViewType.Circle);
		}

		public void Deselect()
		{
			if (_marker == null) { return; }
			// Either flag keeps both the view and the marker's visibility on.
			if (IsAlwaysSelect || IsSelect) 
			{
				return;
			}
			_viewSquare.SetActive(false);
			_viewCircle.SetActive(false);
			_marker.IsAlwaysVisible = false;

		}
		public void SetComponentUid(string uid)
		{
			_uid = uid;
		}

		/// <summary>
		/// Caches the marker's SupportUid into _uid, so the same id remains if the marker reference
		/// is later lost.
		/// </summary>
		public void SetComponentUid(Marker marker)
		{
            _marker = marker;
            _uid = ComponentUid;
		}

	    public void OnPointerClick(PointerEventData eventData)
	    {
            if (_onPress != null) {
                _onPress(Path, ComponentUid);

                // Runs only when a listener exists, after it has been notified.
                if (IsSelect) {
                    IsSelect = false;
                    Deselect();
                }
            }
	    }

	    /// <summary>
	    /// Either selection flag restores the highlight; with neither set, Deselect hides it, but
	    /// only when a marker is attached.
	    /// </summary>
	    private void OnEnable()
	    {
	        if (IsSelected || IsSelect) {
	            Select();
            } else {
	            Deselect();
	        }
	    }
	}
}
