using System;

namespace InteractableInterface.Interfaces
{
    /// <summary>
    /// A window whose elements take the window's uid as their path; it reports when it shows or hides.
    /// </summary>
    public interface IInteractableWindow
    {
        string WindowUid { get; }
        bool IsActive { get; }
        void Listen(Action onUpdate);
        void Unlisten();
    }
}
