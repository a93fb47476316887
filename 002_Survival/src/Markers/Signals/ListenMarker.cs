using Markers.Models;
using Zenject;

namespace Markers.Signals
{
    /// <summary>
    /// Shows a marker on the hud until UnlistenMarker.
    /// </summary>
    public class ListenMarker : Signal<Marker, ListenMarker> { }
}
