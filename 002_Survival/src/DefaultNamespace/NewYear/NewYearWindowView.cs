using Survival.Views.UIView;

namespace DefaultNamespace.NewYear
{
    /// <summary>
    /// The New Year event window: close, and OK for more about the event.
    /// </summary>
    public class NewYearWindowView : UIPopupWindow1Button
    {
    }
}
