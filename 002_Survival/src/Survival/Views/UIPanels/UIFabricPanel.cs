/*
 * Station panel whose only registered container is an Output grid, built from the base class's
 * input cell prefab and input grid. OpenCraftWindow shows one cell per result of the given recipe,
 * with its icon and amount, and hides the rest.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Models;
using Survival.Views.Panels;
using Survival.Widgets;

namespace Survival.Views.UIPanels
{
    public class UIFabricPanel : UIStationAbstractPanel
    {
        public override void ContainerRegister()
        {
            _containers.Add("Output", new Container(_cellInputPrefab, _gridInput));
        }

        public void Listen(string headerLable, Action onCollect, Action onVideo, UIDragItem dragItem)
        {
            Listen(headerLable, onCollect, dragItem, onVideo);
        }

        public override void OpenCraftWindow(StationRecipe reciept)
        {
            var container = GetConteiner("Output");

            for (var i = 0; i < container.Cells.Length; i++)
            {
                var cell = container.Cells[i];

                // A null recipe hides every cell, and cells past the recipe's result count are
                // hidden as well.
                if (reciept != null && i < reciept.Result.Length)
                {
                    var resultItem = reciept.Result[i];

                    if (!cell.gameObject.activeSelf)
                        cell.gameObject.SetActive(true);

                    cell.SetBackground(resultItem.Item.Icon, resultItem.Amount.ToString());
                }
                else
                {
                    cell.gameObject.SetActive(false);
                }
            }
        }
    }
}
