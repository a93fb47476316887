using System;
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableDescription.Test
{
    /// <summary>
    /// An object that shows a description pop-up when tapped; Name is the key of its texts.
    /// </summary>
    public class BaseObjectDescription : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] protected string _name;
        [SerializeField] private ObjectDescriptionType _type = ObjectDescriptionType.Standart;

        [Inject] private DescriptionClick _click;

        private Transform _description;

        public virtual string Name => _name;
        public virtual ObjectDescriptionType Type => _type;
        public bool IsShown => _description != null;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (enabled && !string.IsNullOrEmpty(Name))
                _click.Fire(this);
        }

        /// <summary>
        /// Called by a manager once the pop-up is filled: keeps it and draws it.
        /// </summary>
        public void Init(Transform description, Action draw)
        {
            _description = description;
            draw();
        }

        /// <summary>
        /// Called by the pop-up when it closes.
        /// </summary>
        public void OnHide()
        {
            _description = null;
        }
    }
}
