/*
 * Main interactable window that owns the shared selecter instance. Awake reparents the HUD and
 * controller roots under this view. Select places the selecter under one of those roots, and one
 * frame later either drives the selecter or leaves the highlight to the component itself. The
 * component is then marked selected. UpdateState merges repeated update requests into one call at
 * end of frame.
 */
using System;
using System.Collections;
using Acme.Gui;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.StandartView;
using UnityEngine;

namespace InteractableInterface.View
{
	public class InteractableView : MonoBehaviour, IInteractableWindow
	{
		[SerializeField] private InteractableSelecter _selecterPref;

		private InteractableSelecter _selecter;
		private Coroutine _routine;
		private Coroutine _routineUpdate;
		private ComponentData _currentComponent;
		private Transform _hudInterface;
		private Transform _controllerInterface;

		public string WindowUid { get { return "Main"; } }
		public void SetVisible(bool on)
		{
			_selecter.SetVisible(on);
		}
		public bool IsActive { get { return gameObject.activeSelf; } }

		public event Action _updateState;

		public void Listen(Action onUpdate)
		{
			_updateState = onUpdate;
		}
		public void Unlisten()
		{
			_updateState = null;
		}

		private void Awake()
		{
			// SetVisible and every selection use this instance, so nothing works before Awake has
			// run.
			_selecter = Instantiate(_selecterPref);
			_hudInterface = FindObjectOfType<UIHudInterface>().transform;
			_hudInterface.SetParent(transform);
			_controllerInterface = FindObjectOfType<UIHudController>().transform;
			_controllerInterface.SetParent(transform);
		}
		public void Select(ComponentData component, bool isMainScreen)
		{
			var parent = isMainScreen ? _controllerInterface : _hudInterface;
			_selecter.transform.SetParent(parent);
			_selecter.transform.SetAsLastSibling();
			// A newer selection cancels one still waiting for its frame, even when the new
			// component turns out to be null.
			if(_routine != null)
				StopCoroutine(_routine);
			if (component == null || component.Transform == null) {
				return;
			}
			_routine = StartCoroutine(SelectObject(component));
		}
		private IEnumerator SelectObject(ComponentData component)
		{
			yield return null;
			if (!component.IComponent.IsCustomizedSelect) {
				_selecter.Select(component.Transform, component.IComponent.Type, component.IComponent.ForcedDirection, component.IComponent.WithShadow, component.IComponent.ParentUp);
				// Switching the selecter off and on a frame apart fires its OnEnable, which starts
				// the hand animation.
				yield return SetActive();
			}

			component.IComponent.IsSelected = true;
			component.IComponent.Select();
			_routine = null;
		}
		private IEnumerator SetActive()
		{
			_selecter.gameObject.SetActive(false);
			yield return null;
			_selecter.gameObject.SetActive(true);
		}
		/// <summary>
		/// Hides the shared selecter only for components that do not draw their own highlight.
		/// </summary>
		public void Deselect(ComponentData component)
		{
			if (!component.IComponent.IsCustomizedSelect) {
                _selecter.Deselect();
			}
			
			component.IComponent.Deselect();
		    component.IComponent.IsSelected = false;
		}
		public void UpdateState(Action update)
		{
			try
			{
				// Only one update is pending at a time. Calls while one waits, or while this
				// object is inactive, are dropped rather than queued.
				if (gameObject != null && gameObject.activeInHierarchy && _routineUpdate == null && update != null)
				{
					_routineUpdate = StartCoroutine(WaitUpdate(update));
				}
			}
			catch(Exception ex)
			{
				Debug.LogErrorFormat("[{0}] UpdateState _ {2} {1}", GetType(), ex.Message, ex.StackTrace);
			}


		}
		private IEnumerator WaitUpdate(Action update)
		{
			yield return new WaitForEndOfFrame();
			if (update != null) { update(); }
			_routineUpdate = null;
		}

		/// <summary>
		/// Stopping all coroutines here also cancels a pending selection, and clearing the update
		/// marker lets the next UpdateState start fresh.
		/// </summary>
		private void OnDisable()
		{
			_routineUpdate = null;
			StopAllCoroutines();
		}
	}
}
