namespace Acme.Gui
{
    /// <summary>
    /// Marks the panel area of the HUD; popups look for it to know the HUD is up.
    /// </summary>
    public class HudPanelView : UnityEngine.MonoBehaviour
    {
    }
}
