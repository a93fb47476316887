using System;
using InteractableInterface.Models;

namespace InteractableInterface.Interfaces
{
    /// <summary>
    /// An element the tutorial pointer can target, addressed by Path and ComponentUid; a press
    /// reports both.
    /// </summary>
    public interface IInteractableComponent
    {
        string ComponentUid { get; }
        string Path { get; set; }
        bool IsCustomizedSelect { get; }
        InteractableViewType Type { get; }
        InteractableHandForcedDirection ForcedDirection { get; }
        bool WithShadow { get; set; }
        bool ParentUp { get; }
        bool IsSelected { get; set; }

        void Listen(Action<string, string> onPress);
        void Unlisten();
        void Select();
        void Deselect();
        void SetComponentUid(string uid);
    }
}
