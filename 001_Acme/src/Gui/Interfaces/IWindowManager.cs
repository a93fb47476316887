using System;

namespace Acme.Gui.Interfaces {
    /// <summary>
    /// A window's controller as NavigationStack drives it: shown, listened, hidden and unlistened.
    /// </summary>
    public interface IWindowManager {
        void Show();
        void Listen();
        void Hide(Action onComplete);
        void Unlisten();
    }
}
