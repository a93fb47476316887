/*
 * Builds a pooled list of station recipe slots, marks each as unlocked or locked by the station's
 * level, and routes slot taps to a select or a low-level callback. SetRecipes also finds the slot
 * that matches a requested uid, then selects and flashes it. Select tracks the current index and
 * refreshes the interactable tree.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Models;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
	public class UIRecipesUpgradablePanel : AbstractPanel
	{
		[SerializeField] private Scrollbar _scroll;
		[SerializeField] private UIRecipeUpgradableSlot _recipePrefab;
		[SerializeField] private Transform _recipesContainer;

		[Inject] private LocalizationManager _localization;
		[Inject] private DiContainer _container;
		[Inject] private UpdateInterfaceTree _interactableUpdate;

		private System.Action<int> _onSelect;
		private System.Action<int> _onLowLevel;

		private int _previous = -1;
		private int _indexCurrent = -1;
        
		private readonly List<UIRecipeUpgradableSlot> _recipes = new List<UIRecipeUpgradableSlot>(24);
		private readonly List<InteractableComponent> _interactables = new List<InteractableComponent>(24);
		/// <summary>
		/// Cached animator parameter hash that ShowText passes to a slot.
		/// </summary>
		private readonly int _show = Animator.StringToHash("Show");

		public void Listen(System.Action<int> onSelect, System.Action<int> onLowLevel)
		{
			_onSelect = onSelect;
			_onLowLevel = onLowLevel;
			DeFlashAll();
		}

		public override void Unlisten()
		{
			foreach (var recipe in _recipes)
				recipe.Unlisten();
			_onSelect = null;
			_onLowLevel = null;
			_indexCurrent = -1;
		}
        
		public void SetRecipes(StationInstance instance, List<StationRecipe> recipes, string selectRecept)
		{
			foreach (var uiRecipeSlot in _recipes)
				uiRecipeSlot.gameObject.SetActive(false);
			var selectIndex = -1;
			var index = 0;
			foreach (var recipe in recipes)
			{
				var i = index;
				if (_recipes.Count <= i)
				{
					var slot = _container.InstantiatePrefab(_recipePrefab).GetComponent<UIRecipeUpgradableSlot>();
					slot.transform.SetParent(_recipesContainer, false);
					var interactable = slot.GetComponent<InteractableComponent>();
					_interactables.Add(interactable);
					slot.Deselect();
					_recipes.Add(slot);
				}

				_recipes[i].gameObject.SetActive(true);

				// A recipe unlocks up to one level above the station's "Level" entry: at level 2,
				// level-3 recipes unlock and level-4 recipes stay locked. First throws if the
				// station data has no "Level" entry.
				var unlocked = recipe.Level <= instance.Data.First(d=>d.Key.Equals("Level")).Value + 1;
				var title = _localization.Get("Recipe.RequiredLevel") + " " + recipe.Level;
				// Locked slots call _onLowLevel and show the required-level title, while unlocked
				// ones switch to _onSelect and the item name.
				var onSelect = _onLowLevel;
				
				string ico, uid;
				// The RainCatcher station names and shows its recipes by their first consumed
				// ingredient, and every other station uses the first result.
				if (instance.Name.Equals("RainCatcher"))
				{
					ico = recipe.Consume[0].Item.Icon;
					uid = recipe.Consume[0].Thing.Uid;
					if (unlocked)
					{	
						title = _localization.Get(recipe.Consume[0].Thing.Uid, "Name");
						onSelect = _onSelect;
					}
				}
				else
				{
					ico = recipe.Result[0].Item.Icon;
					uid = recipe.Result[0].Thing.Uid;
					if (unlocked)
					{
						title = _localization.Get(recipe.Result[0].Thing.Uid, "Name");
						onSelect = _onSelect;
					}
				}

				// Matching uses the thing uid before the "Recipe" suffix is added, and if several
				// slots match, the last one is selected.
				if ((uid == selectRecept)) 
					selectIndex = index;

				uid = uid + "Recipe";

				_interactables[i].SetComponentUid(uid);

				
				_recipes[i].Set(title, ico, unlocked , recipe.RecipeType.Equals(StationRecipe.Type.Premium), SubscriptionManager.IsPremium, recipe.Result[0].Item);
				_recipes[i].Listen(i, onSelect);
				
				++index;
			}
			
			_interactableUpdate.Fire();

			// Flashing is cleared on every slot, hidden pooled ones included, so afterwards only
			// the requested slot flashes.
			DeFlashAll();
			if (selectIndex != -1)
				SelectAndFlash(selectIndex);
		}

		public void Reset()
		{
			_scroll.value = 1;
			// _indexCurrent is set only by Select, so before any selection the listener receives
			// -1.
			_onSelect.Invoke(_indexCurrent);
		}

		public void Select(int index)
		{
			// Out-of-range indexes, -1 included, are ignored.
			if (index < 0 || index >= _recipes.Count) return;
			_indexCurrent = index;
			if (_previous != -1)
			{
				_recipes[_previous].Deselect();
			}

			_recipes[index].Select();
			_previous = index;
			
			_interactableUpdate.Fire();
		}

		private void DeFlashAll()
		{
			for (var i = 0; i < _recipes.Count; i++)
			{
				if (_recipes[i] != null)
					_recipes[i].Flash(false);
			}
		}

		public void SelectAndFlash(int index)
		{
			Select(index);
			_recipes[index].Flash(true);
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

		public void ShowText(int index)
		{
			_recipes[index].ShowText(_show);
		}
	}
}
