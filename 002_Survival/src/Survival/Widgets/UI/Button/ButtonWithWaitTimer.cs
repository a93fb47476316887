namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// Button that is offered again after a waiting time (the paid cure at the canopy).
    /// </summary>
    public class ButtonWithWaitTimer : UISimpleButton
    {
    }
}
