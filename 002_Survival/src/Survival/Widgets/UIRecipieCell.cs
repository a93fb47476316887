/*
 * Manufacture recipe cell that draws the icon of the recipe's first result and shows a "cannot
 * create" overlay while creation is not possible. When tapped, it calls one parameterless
 * listener.
 */
using System;
using InteractableInterface.StandartView;
using Other.UISupport;
using Survival.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// Recipe of a manufacture: its first result's icon, dimmed while the backpack lacks the
    /// ingredients; a tap calls the listener.
    /// </summary>
    public class UIRecipieCell : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _cannotCreate;

        private Action _onClick;

        /// <summary>
        /// Looked up again on every access, and null when the object has no such component.
        /// </summary>
        public InteractableComponent InteractableComponent => GetComponent<InteractableComponent>();

        public void Set(StationRecipe recipe, bool canCreate)
        {
            // Expects at least one result; only the first is drawn.
            _icon.SetSprite(recipe.Result[0].Item.Icon);
            CanCreate(canCreate);
        }

        public void CanCreate(bool canCreate)
        {
            if (_cannotCreate != null)
            {
                _cannotCreate.SetActive(!canCreate);
            }
        }

        /// <summary>
        /// Replaces any earlier listener, since only one is held at a time.
        /// </summary>
        public void Listen(Action onClick)
        {
            _onClick = onClick;
        }

        public void Unlisten()
        {
            _onClick = null;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _onClick?.Invoke();
        }
    }
}
