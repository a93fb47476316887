using System;
using Acme.Gui.Abstractions;
using UnityEngine;

namespace Survival.Map
{
    /// <summary>
    /// Scene view of one lobby location; subclasses name it and wire its button.
    /// </summary>
    public abstract class LocationView : AbstractPanel
    {
        public abstract string Uid { get; }

        public abstract void Listen(Action onButton);

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        /// <summary>
        /// Shows or hides the location.
        /// </summary>
        public void SetState(bool state)
        {
            gameObject.SetActive(state);
        }
    }
}
