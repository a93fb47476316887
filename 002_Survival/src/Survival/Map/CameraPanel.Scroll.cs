namespace Survival.Map
{
    public partial class CameraPanel
    {
        /// <summary>
        /// Counterpart of DisableScroll: touchpad drags turn the camera through the player's yaw
        /// and pitch axes, and the zoom button is off while panning.
        /// </summary>
        public void EnableScroll()
        {
            PanView.Listen(_player.Yaw.Set, _player.Pitch.Set);
            ActiveZoomButton(false);
        }
    }
}
