/*
 * Drives the sub-panel for crafting an already-studied recipe: the caller hooks up the craft
 * callback with Listen, then calls SetCraft each time it shows a recipe. SetCraft picks which of
 * two craft buttons is visible from the "already have" flag and sandbox mode, then fills the
 * ingredient slots with required versus owned counts. In sandbox mode or for a free craft, the
 * ingredient list and header are skipped.
 */
using Acme.Helpers;
using Containers.Controllers;
using Save;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using System;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class CraftStudiedCraftSubPanel : MonoBehaviour
    {
        [SerializeField] private UISelectorButton _buttonCraftEnabled;
        [SerializeField] private UISimpleButton _buttonCraftDisbaled;
        [SerializeField] private UIHintSlot _hint;
        [SerializeField] private Text _alreadyHave;
        [SerializeField] private UIUpgradableResultSlot[] _slots;

        [SerializeField] private GameObject _header;

        public void Listen(Action onCraft)
        {
            _buttonCraftEnabled.Listen(onCraft);
        }

        public void Unlisten()
        {
            _buttonCraftEnabled.Unlisten();
        }

        /// <summary>
        /// Hides the "already have" label whenever the panel is disabled, so it does not linger
        /// when the panel is next enabled.
        /// </summary>
        private void OnDisable()
        {
            _alreadyHave.Deactivate();
        }

        public void ShowHint(int count, string icon)
        {
            _hint.Show(count, icon);
        }

        /// <summary>
        /// Clears every slot first, so slots left over from a longer previous recipe do not stay
        /// visible. In sandbox mode alreadyHave is ignored and crafting stays enabled.
        /// </summary>
        public void SetCraft(Recipe recipe, StackContainer container, bool alreadyHave, bool freeCraft = false)
        {
            foreach (var s in _slots)
            {
                s.Deactivate();
            }
            
            if (alreadyHave && !SaveGameManager.SandboxEnabled)
            {
                _buttonCraftDisbaled.Activate();
                _buttonCraftEnabled.Deactivate();
                _alreadyHave.Activate();
            }
            else
            {
                _buttonCraftEnabled.Activate();
                _buttonCraftDisbaled.Deactivate();
                _alreadyHave.Deactivate();
            }

            // This method only ever hides the header. It returns before filling any slot, so with
            // sandbox or freeCraft every slot stays deactivated.
            if (SaveGameManager.SandboxEnabled || freeCraft)
            {
                _header.SetActive(false);
                return;
            }
            
            // Slot index that moves on only when an ingredient is shown. Ingredients [A, null
            // item, B] fill slots 0 and 1, leaving no gap. More non-null ingredients than slots
            // would index past the array.
            int i = 0;

            foreach (var ingredient in recipe.Ingredients)
            {
                if (ingredient.Item != null)
                {
                    _slots[i].Activate();
                    // Shows the required amount next to how many of the ingredient's thing the
                    // given container holds now.
                    _slots[i].Set(ingredient.Item, ingredient.Amount, false, container.Count(ingredient.Thing));
                    i++;
                }
            }
        }

        public void FocusOnButton(bool focus)
        {
            _buttonCraftEnabled.ShowSelect(focus);
        }

        public void DeactivateButton()
        {
            _buttonCraftEnabled.Deactivate();
        }
    }
}
