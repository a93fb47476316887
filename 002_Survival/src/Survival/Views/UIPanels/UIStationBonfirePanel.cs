/*
 * Bonfire station panel that adds an output grid, a recipe result display, a progress display for
 * cooking slots and a drop zone to the base station panel. Listen passes empty actions to the base
 * Listen and routes the real callbacks to these widgets, and most per-slot setters simply forward
 * an index to the progress display. SetRecipe and ResetRecipe show or hide the duration and the
 * result display together, and UpdateInteractable tags input cells with ids derived from the
 * recipe's consumed items.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Acme.Utils;
using InteractableInterface.Interfaces;
using InteractableInterface.Signals;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;
using Survival.Widgets.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIPanels
{
    public class UIStationBonfirePanel : UIStationAbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _gridOutput;
        [SerializeField] private Text _duration;
        [SerializeField] private UIBonfireResultDisplay _resultDisplay;
        [SerializeField] private UIBonfireProgressContainerDisplay _progressDisplay;
        [SerializeField] private ItemDropZone _dropZone;

        public void Listen(string name, Action<int> onCollect, UIDragItem dragItem, Action onBack, Action onCook, Action<int> onBuy, Action<int> onSpeedUp, Action<int> onFirstBuy, Action onDrag)
        {
            // The base Listen receives no-op lambdas for both of its actions, so onCollect reaches
            // only the progress display.
            Listen(name, () => { }, dragItem, () => { });
            _resultDisplay.Listen(onBack, onCook);
            
            _progressDisplay.Listen(onBuy, onCollect, onSpeedUp, onFirstBuy);
            _dropZone.Listen(onDrag);
            _progressDisplay.SetDublonIcon(true);
        }
        
        public override void Unlisten()
        {
            // Unbinds the three widgets that Listen bound.
            _resultDisplay.Unlisten();
            _progressDisplay.Unlisten();
            _dropZone.Unlisten();
        }

        public override void ContainerRegister()
        {
            base.ContainerRegister();

            // Keeps whatever the base registers and adds the Output grid, built from the same cell
            // prefab.
            _containers.Add("Output", new Container(_cellInputPrefab, _gridOutput));
        }

        public void ShowHint(int index, string text, string icon)
        {
            _progressDisplay.ShowHint(index, text, icon);
        }

        public void SetRecipe(StationRecipe recipe)
        {
            _duration.text = GetTime(recipe.Duration);

            _duration.Activate();
            _resultDisplay.Activate();

            _resultDisplay.SetRecipe(recipe);
        }

        private string GetTime(int time)
        {
            return TimeUtil.GetHMSFromSecons(time);
        }

        public void ResetRecipe()
        {
            _duration.Deactivate();
            _resultDisplay.Deactivate();
        }

        public void Refresh()
        {
        }

        public void UpdateInteractable(StationRecipe reciept)
        {
            var container = GetConteiner("Input");

            // Cell i of the Input container is matched with consumed item i; cells beyond the
            // recipe's consume list, or all cells when the recipe is null, keep their previous
            // uid.
            for (int i = 0, count = container.Cells.Length; i < count; i++)
            {
                var cell = container.Cells[i];
                var interactable = container.Interactable[i];

                if (reciept != null && i < reciept.Consume.Length)
                {
                    var resultItem = reciept.Consume[i];
                    // The uid is the text Input followed by the item's thing uid; for example, an
                    // item with uid Wood gives InputWood.
                    interactable.SetComponentUid($"Input" + resultItem.Thing.Uid);
                }
            }

            // The interface tree is refreshed after the uids change, so its listeners see the new
            // ids.
            UpdateTree();
        }
        
        public void UpdateTree()
        {
            _interfaceTree.Fire();
        }

        public void SetTimer(int index, int time)
        {
            _progressDisplay.SetTimer(index, time);
        }

        public void ResetItem(int index)
        {
            _progressDisplay.ResetItem(index);
        }

        public void SetItem(int index, Things.Models.Item sprite, int count, string buttonText)
        {
            _progressDisplay.SetItem(index, sprite, count, buttonText);
        }

        public void RefreshSlot(int index, int condition)
        {
            _progressDisplay.SetSlot(index, condition);
        }

        public void SetCostBuyCells(int buyCost, bool firstBuy)
        {
            _progressDisplay.SetCostBuyCells(buyCost, firstBuy);
        }

        public void SetCostSpeedUp(int index, int cost)
        {
            _progressDisplay.SetCostSpeedUp(index, cost);
        }
        
        public void SetBlink(int index, bool cond)
        {
            _progressDisplay.SetBlink(index, cond);
        }
        
        public void InputStorageInteractableClick()
        {
            var container = GetConteiner("Input");
            // Only cell 0 is clicked, and only when it carries a station input interactable.
            if (container.Cells[0].GetComponent<InteractableInterface.StandartView.InteractableComponentStationInput>())
                container.Cells[0].GetComponent<InteractableInterface.StandartView.InteractableComponentStationInput>()
                    .OnClick();
        }
    }
}
