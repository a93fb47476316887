using Survival.Widgets.UI.Button.Interfaces;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// Button on a map marker: the world raycaster clicks it.
    /// </summary>
    public class UIWorldButton : UISimpleButton, IWorldButton
    {
        public void OnClick()
        {
            Click();
        }
    }
}
