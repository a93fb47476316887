using Markers.Models;
using Markers.Signals;
using Survival.Components;
using Survival.Signals;
using UnityEngine;

namespace Survival.Controllers
{
    /// <summary>
    /// Puts a pickup marker over a pickable laid out in the scene; a tap picks it up (DoPickup) and
    /// removes the marker, as RemoveMarker does when the pickable leaves with its island.
    /// </summary>
    public class PickableSpawner
    {
        private static readonly Color MarkerColor = new Color(0.15294118f, 0.654902f, 0.019607844f);

        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly DoPickup _doPickup;

        public PickableSpawner(ListenMarker listenMarker, UnlistenMarker unlistenMarker, DoPickup doPickup)
        {
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _doPickup = doPickup;
        }

        public Marker CreateMarker(PickableComponent pickable)
        {
            Marker marker = null;
            marker = new Marker("pickable" + pickable.GetInstanceID(), "icon_box", pickable.transform.position, 7f,
                MarkerColor, MarkerColor, false, true, true, () =>
                {
                    _unlistenMarker.Fire(marker);
                    if (pickable != null)
                        _doPickup.Fire(pickable);
                });
            _listenMarker.Fire(marker);
            return marker;
        }

        public void RemoveMarker(Marker marker)
        {
            _unlistenMarker.Fire(marker);
        }
    }
}
