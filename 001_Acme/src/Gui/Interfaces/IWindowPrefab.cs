using System;

namespace Acme.Gui.Interfaces {
    /// <summary>
    /// The view side of a window.
    /// </summary>
    public interface IWindowPrefab {
        void Show(Action listen);
        void Hide(Action onComplete);
        void Unlisten();
    }
}
