namespace Acme.Gui.Interfaces {
    /// <summary>
    /// A panel hosted by the crafting window, chosen by its Uid.
    /// </summary>
    public interface ICrafting : IPanel {
    }
}
