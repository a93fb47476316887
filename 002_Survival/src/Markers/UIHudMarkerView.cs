using System.Collections.Generic;
using Markers.Models;
using Markers.Signals;
using UnityEngine;
using Zenject;

namespace Markers
{
    /// <summary>
    /// The hud layer of world markers: holds every marker between ListenMarker and UnlistenMarker
    /// and passes taps on to them.
    /// </summary>
    public class UIHudMarkerView : MonoBehaviour
    {
        private readonly List<Marker> _markers = new List<Marker>();
        private ListenMarker _listenMarker;
        private UnlistenMarker _unlistenMarker;

        public IReadOnlyList<Marker> Markers => _markers;

        [Inject]
        private void Construct(ListenMarker listenMarker, UnlistenMarker unlistenMarker)
        {
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _listenMarker.Listen(Add);
            _unlistenMarker.Listen(Remove);
        }

        /// <summary>
        /// The shown marker with this id, or null.
        /// </summary>
        public Marker Find(string id)
        {
            return _markers.Find(m => m.Id == id);
        }

        /// <summary>
        /// A tap on the marker with this id; returns false when none is shown.
        /// </summary>
        public bool Click(string id)
        {
            var marker = Find(id);
            if (marker == null)
            {
                return false;
            }

            marker.Click();
            return true;
        }

        private void Add(Marker marker)
        {
            if (marker != null && !_markers.Contains(marker))
            {
                _markers.Add(marker);
            }
        }

        private void Remove(Marker marker)
        {
            _markers.Remove(marker);
        }

        private void OnDestroy()
        {
            if (_listenMarker != null)
            {
                _listenMarker.Unlisten(Add);
                _unlistenMarker.Unlisten(Remove);
            }
        }
    }
}
