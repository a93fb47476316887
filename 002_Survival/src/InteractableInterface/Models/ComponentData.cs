using InteractableInterface.Interfaces;
using UnityEngine;

namespace InteractableInterface.Models
{
    /// <summary>
    /// A registered element and the transform the pointer is placed on.
    /// </summary>
    public class ComponentData
    {
        public IInteractableComponent IComponent;
        public Transform Transform;

        public ComponentData(IInteractableComponent component, Transform transform)
        {
            IComponent = component;
            Transform = transform;
        }
    }
}
