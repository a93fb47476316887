/*
 * Wraps the recipe display in a panel that shows either a chooser, when no recipe is set, or the
 * recipe view. Every state call is forwarded to UICraftShowRecipePanel unchanged. SetRecipe must
 * run before SetCraft and the other state calls so the recipe view has a recipe to work with.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Things;
using Things.Enums;
using Things.Models;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using Containers.Controllers;
using DefaultNamespace.ModernShop.ShopInCraft;

namespace Survival.Views.Panels
{
	public class UICraftStudiedInfoPanel : AbstractPanel
	{
		[SerializeField]
		private GameObject _chooseRecipePanel;
		[SerializeField]
		private UICraftShowRecipePanel _showRecipePanel;

		[SerializeField] private ShopInCraftView _shopInCraft;
		[SerializeField] private GameObject _oldPanel;

		public void Listen(Action onCraft, Action onNotEnoughLevel, Action onStudy, Action onSpeedUpForGold, Action onSpeedUpForVideo, Action onStudyComplete, Action onResume)
		{
			// onResume is accepted but not passed on; the other six callbacks go straight to the
			// recipe view.
			_showRecipePanel.Listen(onCraft, onNotEnoughLevel, onStudy, onSpeedUpForGold, onSpeedUpForVideo, onStudyComplete);
		}

		public void StartDisableTimer()
		{
			_showRecipePanel.StartDisableTimer();
		}
		
		/// <summary>
		/// Only the recipe view is unlistened.
		/// </summary>
		public override void Unlisten()
		{
			_showRecipePanel.Unlisten();
		}

		public void ResetRecipe()
		{
			// Shows the chooser again and hides the recipe view; the view still keeps its stored
			// recipe.
			_chooseRecipePanel.SetActive(true);
			_showRecipePanel.Deactivate();
		}
		
		public void SetRecipe(string header, string desc, Things.Models.Recipe recipe)
		{
			_chooseRecipePanel.SetActive(false);
			_showRecipePanel.Activate();
			_showRecipePanel.Set(header, desc, recipe);
		}

		public void SetCraft(StackContainer container, bool alreadyHave, bool freeCraft)
		{
			_showRecipePanel.SetCraft(container, alreadyHave, freeCraft);
		}

		public void ShowHint(int count, string icon)
		{
			_showRecipePanel.ShowHint(count, icon);
		}

		public void SetStudy(int timer)
		{
			_showRecipePanel.SetRecipeAvailable(timer);
		}

		public void SetStudyInProgress(int timer, int cost, string time)
		{
			_showRecipePanel.SetRecipeInProgress(timer, cost, time);
		}

		public void SetNotEnoughLevel(string text,int cost)
		{
			_showRecipePanel.SetNotEnoughLevel(text, cost);
		}

		public void SetRequiredBuilding(string text)
		{
			_showRecipePanel.SetRequiredBuilding(text);
		}

		public void FocusOnButton(bool focus)
		{
			_showRecipePanel.FocusOnButton(focus);
		}

		public ShopInCraftView GetShopInCraft(bool isTutorDone)
		{
			// Once the tutorial is done, the shop view replaces the old panel. The shop view is
			// returned in both cases, even when it is hidden.
			_shopInCraft.gameObject.SetActive(isTutorDone);
			_oldPanel.gameObject.SetActive(!isTutorDone);
			return _shopInCraft;
		}
	}
}
