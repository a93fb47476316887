namespace Acme.Gui.Interfaces {
    /// <summary>
    /// A panel hosted by the backpack window, chosen by its Uid.
    /// </summary>
    public interface IBackpack : IPanel {
    }
}
