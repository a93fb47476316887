using Markers.Models;
using Zenject;

namespace Markers.Signals
{
    /// <summary>
    /// Takes a marker off the hud.
    /// </summary>
    public class UnlistenMarker : Signal<Marker, UnlistenMarker> { }
}
