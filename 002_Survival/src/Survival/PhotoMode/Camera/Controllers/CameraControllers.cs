namespace Survival.PhotoMode.Camera.Controllers
{
    /// <summary>
    /// Which controller moves the photo camera.
    /// </summary>
    public enum CameraControllers
    {
        SphereMove,
        Joystick
    }
}
