namespace Acme.Gui.Interfaces {
    /// <summary>
    /// Marks a window that opens over the one below it without hiding it.
    /// </summary>
    public interface IPopUp {
    }
}
