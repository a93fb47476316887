namespace Acme.Gui.Interfaces {
    /// <summary>
    /// A window that holds panels.
    /// </summary>
    public interface IPanelContainer {
        void Attach(IPanel panel);
        void Detach(IPanel panel);
    }
}
