namespace Acme.Gui.Interfaces {
    /// <summary>
    /// A window that opens with a value.
    /// </summary>
    public interface IOpen<T> {
        void Open(T value);
    }
}
