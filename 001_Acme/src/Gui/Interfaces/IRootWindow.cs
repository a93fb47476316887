namespace Acme.Gui.Interfaces {
    /// <summary>
    /// Marks a window down to which the stack is popped when another root window opens.
    /// </summary>
    public interface IRootWindow {
    }
}
