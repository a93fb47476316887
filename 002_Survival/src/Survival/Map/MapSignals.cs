using Zenject;

namespace Survival.Map
{
    /// <summary>
    /// Signals of the lobby map.
    /// </summary>
    public class MapSignals
    {
        /// <summary>Zoom the camera in on a location.</summary>
        public class ZoomIn : Signal<ILocation, ZoomIn>
        {
        }

        /// <summary>A location was picked by its uid.</summary>
        public class LookAt : Signal<string, LookAt>
        {
        }

        /// <summary>A tap hit no marker button.</summary>
        public class Misclick : Signal<Misclick>
        {
        }
    }
}
