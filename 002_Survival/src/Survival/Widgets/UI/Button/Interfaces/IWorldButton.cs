namespace Survival.Widgets.UI.Button.Interfaces
{
    /// <summary>
    /// Button on a world marker, clicked by the map's raycaster rather than by the canvas.
    /// </summary>
    public interface IWorldButton
    {
        void OnClick();
    }
}
