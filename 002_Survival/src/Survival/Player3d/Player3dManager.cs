/*
 * Turns the 3D player model in response to horizontal touchpad drags; no callback is given for the
 * other axis.
 */
using Survival.Widgets.UI.Controll;

namespace Survival.Player3d
{
    public class Player3dManager
    {
        private readonly Player3dView _view;
        private const float ROTATE_SPEED = 25f;
        private float _angle;

        public Player3dManager(Player3dView view)
        {
            _view = view;
        }

        public void Listen(UITouchpad touchpad)
        {
            touchpad.Listen(OnMoveX , null);
        }

        /// <summary>
        /// The angle accumulates and turns against the drag: a delta of 0.4 lowers it by 10
        /// degrees.
        /// </summary>
        private void OnMoveX(float delta)
        {
            _angle -= delta * ROTATE_SPEED;
            _view.SetAngle(_angle);
        }
    }
}
