/*
 * Shows a scrolling list of recipe slots, reusing pooled slot instances, and reports the chosen
 * index to a listener. Listen chains SetCurrent onto the listener, so every selection records
 * _indexCurrent. It then re-selects that index one frame later by simulating a click on the slot's
 * interactable. Select and Deselect only move the highlight.
 */
using System.Collections;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Models;
using Survival.UIController;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
	public class UIRecipesPanel : AbstractPanel
	{
		[SerializeField] private ScrollToObject _scrollToObject;
		[SerializeField] private Scrollbar _scroll;
		[SerializeField] private UIRecipeSlot _recipePrefab;
		[SerializeField] private Transform _recipesContainer;
		[Inject]         private LocalizationManager _localization;
		[Inject]         private DiContainer         _container;
		[Inject]         private UpdateInterfaceTree _interactableUpdate;

		private System.Action<int> _onSelect;
		private Coroutine          _focusRoutine;

		private int _indexCurrent = -1;
		private int _previous     = -1;

		/// <summary>
		/// _recipes and _interactables are parallel: index i in both refers to the same slot, and
		/// both lists only grow.
		/// </summary>
		private readonly List<UIRecipeSlot>               _recipes      = new List<UIRecipeSlot>(24);
		private readonly List<InteractableComponent> _interactables = new List<InteractableComponent>(24);

		public void Listen(System.Action<int> onSelect)
		{
			_onSelect =  onSelect;
			// Slots keep the delegate value they are given in SetRecipes, so Listen must run
			// before SetRecipes for slot clicks to reach both the listener and SetCurrent.
			_onSelect += SetCurrent;
			InvokeSelect(_indexCurrent);
		}

		public override void Unlisten()
		{
			foreach (var recipe in _recipes)
				recipe.Unlisten();
			_onSelect = null;
			_indexCurrent = -1;
		}

		private void SetCurrent(int index)
		{
			_indexCurrent = index;
		}

		public void SetRecipes(IEnumerable<Recipe> recipes)
		{
			foreach (var uiRecipeSlot in _recipes)
				uiRecipeSlot.gameObject.SetActive(false);
			var index = 0;
			foreach (var recipe in recipes)
			{
				var i = index;
				// A new slot is created only when the pool holds fewer than i+1 slots; for
				// example, 3 pooled slots and 5 recipes create two more.
				if (_recipes.Count <= i)
				{
					var slot = _container.InstantiatePrefab(_recipePrefab).GetComponent<UIRecipeSlot>();
					slot.transform.SetParent(_recipesContainer, false);
					var interactable = slot.GetComponent<InteractableComponent>();
					// The uid is set when a slot is created and refreshed below whenever the slot
					// is reused for another recipe.
					interactable.SetComponentUid(recipe.Uid);
					_interactables.Add(interactable);
					slot.Deselect();
					_recipes.Add(slot);
				}

				_recipes[i].gameObject.SetActive(true);
				_interactables[i].SetComponentUid(recipe.Uid);
				_recipes[i].Set(_localization.Get(recipe.Uid, "Name"), recipe.Icon);
				_recipes[i].Listen(i, _onSelect);
				++index;
			}

			// Fired once after the list changes, so the interactable tree picks up new and renamed
			// slots.
			_interactableUpdate.Fire();
		}

		public void Reset()
		{
			_scroll.value = 1;
			_onSelect.Invoke(_indexCurrent);
		}

		public void Select(int index)
		{
			if (_previous != -1)
			{
				_recipes[_previous].Deselect();
			}

			_recipes[index].Select();
			_previous = index;
		}

		public void Deselect()
		{
			if (_previous != -1)
			{
				_recipes[_previous].Deselect();
				_interactables[_previous].IsSelected = false;
			}

			_previous = -1;
			_scroll.value = 1;
		}

		public void FocusElement(int index)
		{
			if (_recipes.Count == 0)
				return;
			// The scroll target is index + 1, while the slot list uses index itself.
			_scrollToObject.MoveToObject(index + 1);
			InvokeSelect(index);
			_onSelect.Invoke(index);
		}

		private void InvokeSelect(int index)
		{
			if (index < 0)
				return;
			if (_focusRoutine != null)
				StopCoroutine(_focusRoutine);
			_focusRoutine = StartCoroutine(FocusOnElement(index));
		}

		private IEnumerator FocusOnElement(int index)
		{
			// Yielding 0 waits one frame before the simulated click, which is sent with no event
			// data.
			yield return 0;
			_recipes[index].GetComponent<InteractableComponent>().OnPointerClick(null);
			_focusRoutine = null;
		}
	}
}
