namespace Survival.Windows.Panels
{
    /// <summary>
    /// The panel of manufacture stations; the station output's interactable is given it.
    /// </summary>
    public class ManufactureManager
    {
    }
}
