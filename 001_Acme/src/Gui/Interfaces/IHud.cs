namespace Acme.Gui.Interfaces {
    /// <summary>
    /// A panel hosted by the HUD.
    /// </summary>
    public interface IHud : IPanel {
    }
}
