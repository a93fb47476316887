using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Controllers;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// The Radar station's panel: the research of the next region, its ingredients and the
    /// button that starts it.
    /// </summary>
    public class UIRadarPanel : AbstractPanel
    {
        [SerializeField] private Text _name;
        [SerializeField] private UIUpgradableResultSlot[] _slots;
        [SerializeField] private UISimpleButton _research;

        public void Listen(Action onResearch)
        {
            _research.Listen(onResearch);
        }

        public override void Unlisten()
        {
            _research.Unlisten();
            base.Unlisten();
        }

        /// <summary>
        /// Shows the ingredients held against those needed; without a research left, no slot
        /// and no button.
        /// </summary>
        public void Show(string name, Ingredient[] ingredients, StackContainer container)
        {
            _name.text = name;
            _research.gameObject.SetActive(ingredients != null);
            for (var i = 0; i < _slots.Length; i++)
            {
                _slots[i].Deactivate();
                if (ingredients != null && i < ingredients.Length)
                {
                    _slots[i].Activate();
                    _slots[i].Set(ingredients[i].Item, ingredients[i].Amount, false, container.Count(ingredients[i].Thing));
                }
            }
        }
    }
}
