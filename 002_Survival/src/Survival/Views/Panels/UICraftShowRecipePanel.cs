/*
 * Shows one recipe's header, description and result item, and switches between four sub-panels:
 * craft, study, study in progress and not enough level. Set must run before SetCraft, since
 * SetCraft passes the stored recipe on. Each state method activates its own sub-panel and
 * deactivates the rest. The exceptions are the not-enough-level layouts, which keep the craft
 * sub-panel visible with its button disabled. Update rewrites a few exact texts every frame.
 */
using System;
using Acme.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Survival.Widgets.UI.Button;
using Things;
using Things.Enums;
using Things.Models;
using Zenject;
using Containers.Controllers;

namespace Survival.Views.Panels
{
	public class UICraftShowRecipePanel : MonoBehaviour
	{
		[SerializeField]
		private Text _header;
		[SerializeField]
		private Text _description;
		[SerializeField]
		private UIUpgradableResultSlot _resultSlot;
		[SerializeField]
		private CraftStudiedCraftSubPanel _craft;
		[SerializeField]
		private CraftStudiedStudySubPanel _study;
		[SerializeField]
		private CraftStudiedStudyInProgressSubPanel _studyInProgress;
		[SerializeField]
		private CraftStudiedNotEnoughLevelSubPanel _notEnoughLevel;

		private Recipe _recipe;
		
		public void Set(string header, string desc, Recipe recipe)
		{
			_header.text = header;
			_description.text = desc;
			// The recipe is stored for SetCraft; only its result item is shown here.
			_resultSlot.Set(recipe.Result.Item, 0, false, -1);
			_recipe = recipe;
		}

		public void Listen(Action onCraft, Action onNotEnoughLevel, Action onStudy, Action onSpeedUpForGold, Action onSpeedUpForVideo, Action onStudyComplete)
		{
			_craft.Listen(onCraft);
			_notEnoughLevel.Listen(onNotEnoughLevel);
			_study.Listen(onStudy);
			_studyInProgress.Listen(onSpeedUpForGold, onSpeedUpForVideo, onStudyComplete);
		}

		public void StartDisableTimer()
		{
			_studyInProgress.StartDisableTimer();
		}

		public void Update()
		{
			// This first header match does not return, so in one frame it can combine with one
			// later rewrite. Each later check returns after its replacement, so at most one of
			// them applies per frame. Any text that does not match exactly is left unchanged.
			if (_header.text == "胸部")
			{
				_header.text = "箱子";
			}
			if (_header.text == "雨сatcher")
			{
				_header.text = "雨水";
				return;
			}
			if (_description.text == "由木板遗骸制成的胸部。它为您提供了更多存储资源的空间")
			{
				_description.text = "由木板遗骸制成的箱子。它为您提供了更多存储资源的空间";
				return;
			}
			if (_description.text == "为Raincatcher生产水提供奖励的机器")
			{
				_description.text = "为雨水生产水提供奖励的机器";
				return;
			}
			if (_description.text == "为Raincathcer中的水生产提供奖励的装置")
			{
				_description.text = "为雨水中的水生产提供奖励的装置";
				return;
			}
			if (_description.text == "Alembic立方体")
			{
				_description.text = "蒸馏箱";
				return;
			}
			if (_header.text == "Alembic立方体")
			{
				_header.text = "蒸馏箱";
				return;
			}
		}
		
		public void Unlisten()
		{
			_craft.Unlisten();
			_notEnoughLevel.Unlisten();
			_study.Unlisten();
			_studyInProgress.Unlisten();
		}

		public void SetCraft(StackContainer container, bool alreadyHave, bool freeCraft)
		{
			_craft.Activate();
			_study.Deactivate();
			_studyInProgress.Deactivate();
			_notEnoughLevel.Deactivate();
			_craft.SetCraft(_recipe, container, alreadyHave, freeCraft);
		}

		public void ShowHint(int count, string icon)
		{
			_craft.ShowHint(count, icon);
		}

		public void SetRecipeAvailable(int timer)
		{
			_craft.Deactivate();
			_study.Activate();
			_studyInProgress.Deactivate();
			_notEnoughLevel.Deactivate();
			_study.Set(timer);
		}

		public void SetRecipeInProgress(int timer, int cost, string time)
		{
			_craft.Deactivate();
			_study.Deactivate();
			_studyInProgress.Activate();
			_notEnoughLevel.Deactivate();
			_studyInProgress.Set(timer, cost, time);
		}

		public void SetNotEnoughLevel(string text, int cost)
		{
			NotEnoughLeveActivate();
			_notEnoughLevel.Set(text, cost);
		}

		/// <summary>
		/// Shared by SetNotEnoughLevel and SetRequiredBuilding. The craft sub-panel stays shown
		/// with its button off, alongside the not-enough-level sub-panel.
		/// </summary>
		private void NotEnoughLeveActivate()
		{
			_craft.Activate();
			_craft.DeactivateButton();
			_study.Deactivate();
			_studyInProgress.Deactivate();
			_notEnoughLevel.Activate();
		}
		
		public void SetRequiredBuilding(string text)
		{
			NotEnoughLeveActivate();
			_notEnoughLevel.SetConstructionRequired(text);
		}

		public void FocusOnButton(bool focus)
		{
			_craft.FocusOnButton(focus);
		}
	}
}
