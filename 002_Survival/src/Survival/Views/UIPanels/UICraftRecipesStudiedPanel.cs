/*
 * Shows a scrollable list of craft recipe slots that are created from a prefab on demand and then
 * reused. SetRecipes hides every slot, grows the pool to the recipe count, binds each slot to its
 * index and the select callback stored by Listen, and then fires the interactable tree update;
 * Refresh only re-applies state to slots that already exist. SetRecipe decides for each recipe
 * whether it is visible, ready or on a timer, and which marker to show. Listen should run before
 * SetRecipes so that slots receive a callback.
 */
using System;
using System.Collections.Generic;
using Acme.Localization.Controllers;
using Acme.Gui.Abstractions;
using Acme.Utils;
using Construct.Controllers;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Other;
using Survival.UIController;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Views.UIPanels
{
    public class UICraftRecipesStudiedPanel : AbstractPanel
    {
        [SerializeField] private ScrollToObject _scroll;
        [SerializeField] private UICraftRecipeStudiedSlot _recipePrefab;
        [SerializeField] private Transform _recipesContainer;
        [SerializeField] private UITabSwitchGroup _switchGroup;

        [Inject] private LocalizationManager _localization;
        [Inject] private DiContainer _di;
        [Inject] private UpdateInterfaceTree _interactableUpdate;
        [Inject] private RedMarkManager _redMarkManager;
        [Inject] private Builder _builder;

        /// <summary>
        /// Last selected slot index, or -1 before any selection; Deselect skips the reset while it
        /// is -1.
        /// </summary>
        private int _previous = -1;
        private readonly int SHOW = Animator.StringToHash("Show");
        /// <summary>
        /// Parallel to _recipeSlots: entry i is the InteractableComponent of slot i, and both lists
        /// grow together.
        /// </summary>
        private readonly List<InteractableComponent> _interactables = new List<InteractableComponent>();
        private readonly List<UICraftRecipeStudiedSlot> _recipeSlots = new List<UICraftRecipeStudiedSlot>();
        private Action<int> _onSelect;

        public void Listen(Action<int> onSelect, Action<string> onSwitch)
        {
            _onSelect = onSelect;
            _switchGroup.Listen(onSwitch);
        }

        public override void Unlisten()
        {
            foreach (var slot in _recipeSlots)
                slot.Unlisten();

            _switchGroup.Unlisten();
            _onSelect = null;
        }

        public void Refresh(List<Recipe> recipes, Save.Models.PlayerJson player)
        {
            // Driven by the existing slots: extra slots are hidden, and recipes past the slot
            // count are ignored, since Refresh never creates slots.
            for (int i = 0; i < _recipeSlots.Count; i++)
                if (i >= recipes.Count)
                    _recipeSlots[i].gameObject.SetActive(false);
                else
                    SetRecipe(i, recipes[i], player);
        }

        public void SwitchGroup(string type, bool isScroll = false)
        {
            _switchGroup.SetSwitch(type);
            
            if (isScroll)
                _scroll.MoveToObject(0);
        }

        public void HideSwitchGroup()
        {
            _switchGroup.HideSwitches();
        }

        public void SetSwitchVisible(string type, bool active)
        {
            _switchGroup.SetSwitchVisible(type, active);
        }

        public void SetRecipes(List<Recipe> recipes, Save.Models.PlayerJson player)
        {
            foreach (var slot in _recipeSlots)
                slot.gameObject.SetActive(false);

            int index = 0;
            foreach (var recipe in recipes)
            {
                int id = index;

                // Ids run 0, 1, 2 and so on, so a new slot is needed exactly when the id equals
                // the pool size.
                if (_recipeSlots.Count <= id)
                {
                    var slot = _di.InstantiatePrefab(_recipePrefab).GetComponent<UICraftRecipeStudiedSlot>();
                    slot.transform.SetParent(_recipesContainer, false);

                    var interactable = slot.GetComponent<InteractableComponent>();
                    _interactables.Add(interactable);

                    slot.Deselect();
                    _recipeSlots.Add(slot);
                }

                _interactables[id].SetComponentUid(recipe.Uid);
                _recipeSlots[id].gameObject.SetActive(true);
                _recipeSlots[id].Listen(id, _onSelect);
                SetRecipe(id, recipe, player);
                index++;
            }
            
            _interactableUpdate.Fire();
        }

        private void SetRecipe(int index, Recipe recipe, Save.Models.PlayerJson player)
        {
            var requirementUid = recipe.Requirement;
            // An empty requirement counts as met; otherwise the required item must already be
            // built.
            bool contains = requirementUid == string.Empty;
            
            if (!contains)
                contains = _builder.IsItemAlreadyBuilded(requirementUid);

            // Visible when the player's level plus one reaches the recipe level or the recipe is
            // already known, and the requirement holds; for example, level 4 with recipe level 5
            // gives 5 >= 5, so the recipe is visible.
            bool isVisible = (player.Level + 1 >= recipe.Level || player.RecipeUids.Contains(recipe.Uid)) && contains;

            var readable = _localization.Get(recipe.Uid, "Name");
            var slot = _recipeSlots[index];

            // In sandbox mode this replaces the level and requirement result entirely.
            if (Save.SaveGameManager.SandboxEnabled)
                isVisible = Builder.IsBuildInMainGame(recipe.Result.Item.Uid.Uid);

            slot.Set(readable, recipe.Icon, isVisible, false, true, recipe.Result.Item);

            if (Save.SaveGameManager.SandboxEnabled)
                recipe.Time = 0;
            
            // Without a player timer entry, only zero-time recipes count as available.
            bool available = recipe.Time == 0;

            if (isVisible)
            {
                int indx = player.RecipeUids.FindIndex(r => r == recipe.Uid);
                bool isCooking = false;

                if (indx > -1)
                {
                    // RecipeTimers runs parallel to RecipeUids and holds a tick count; the recipe
                    // becomes available once the local time passes it.
                    long timer = player.RecipeTimers[indx];
                    available = System.DateTime.Now.Ticks - timer > 0;
                    // A timer of long.MaxValue is never passed, so the recipe stays unavailable
                    // but is not reported as cooking.
                    isCooking = timer != long.MaxValue && !available;
                }

                bool isTime = !available;
                slot.Set(available, isCooking, isTime);
            }
            else
            {
                slot.Set(true, false, true);
            }

            // The green marker appears only for recipes that are single and built; the red marker
            // is off in both branches.
            if (_redMarkManager.IsSingle(recipe) && _redMarkManager.IsBuilded(recipe))
            {
                slot.ShowGreenMarker(true);
                slot.ShowRedMarker(false);
            }
            else
            {
                slot.ShowGreenMarker(false);
                slot.ShowRedMarker(false);
            }
        }

        public void Select(int index)
        {
            _recipeSlots[index].Select();
            _previous = index;
            _scroll.MoveToObject(index);
        }

        public void SelectAndFlash(int index)
        {
            Select(index);
            _recipeSlots[index].Flash(true);
        }
        
        public void Deselect()
        {
            if(_previous != -1)
            {
                // _previous is not reset here, so a repeated Deselect acts on the same slot again.
                _recipeSlots[_previous].Deselect();
                _recipeSlots[_previous].Flash(false);
            }
        }
        
        public void ShowText(int index)
        {
            _recipeSlots[index].ShowText(SHOW);
        }
    }
}
