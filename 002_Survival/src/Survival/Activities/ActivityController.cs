using Survival.Views.UIView;

namespace Survival.Activities
{
    /// <summary>
    /// Performs the player's activities as if the matching HUD action button were tapped.
    /// </summary>
    public class ActivityController
    {
        private readonly UIHudControlsPanel _controls;

        public ActivityController(UIHudControlsPanel controls)
        {
            _controls = controls;
        }

        public void PressButton(int index)
        {
            _controls.PressActionButton(index);
        }
    }
}
