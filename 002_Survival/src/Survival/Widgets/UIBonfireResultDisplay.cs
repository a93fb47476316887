using System;
using Other.UISupport;
using Survival.Models;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// What the bonfire will cook from its input: the result's icon and amount, with the buttons
    /// to take the input back and to cook.
    /// </summary>
    public class UIBonfireResultDisplay : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _count;
        [SerializeField] private UISimpleButton _back;
        [SerializeField] private UISimpleButton _cook;

        public void Listen(Action onBack, Action onCook)
        {
            _back.Listen(onBack);
            _cook.Listen(onCook);
        }

        public void Unlisten()
        {
            _back.Unlisten();
            _cook.Unlisten();
        }

        public void SetRecipe(StationRecipe recipe)
        {
            var result = recipe.Result[0];
            _icon.SetSprite(result.Item.Icon);
            _count.text = result.Amount > 1 ? result.Amount.ToString() : string.Empty;
        }
    }
}
