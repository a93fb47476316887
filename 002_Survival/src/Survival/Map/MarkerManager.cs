/*
 * Builds one location and one world-space marker for each entry in the locations database. Marker
 * clicks from the view and LookAt signals from world raycasts are routed to a ZoomIn signal
 * carrying the matching location. Clicks are ignored while markers are hidden, but Focus zooms
 * regardless.
 */
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Acme.Helpers;
using Installers;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Map {
    public class MarkerManager : IMap {
        private readonly List<MarkerView> _markers = new List<MarkerView>();
        private readonly LocationsDb _dataBase;
        private readonly LocationsView _view;
        private readonly MapSignals.ZoomIn _zoomIn;
        private readonly MapSignals.LookAt _lookAt;
        private readonly LocationFactory _factory;

        private Camera _markerCamera;
        private bool _initialized;
        private object _panels;

        private List<ILocation> _locations = new List<ILocation>();

        private bool _isMarkerVisible = true;

        public MarkerManager(
            LocationsDb dataBase,
            LocationsView view,
            MapSignals.ZoomIn zoomIn,
            MapSignals.LookAt lookAt,
            LocationFactory factory) {
            _dataBase = dataBase;
            _view = view;
            _zoomIn = zoomIn;
            _lookAt = lookAt;
            _factory = factory;


            // _locations and _markers are filled in the same order as the database entries, so
            // index i refers to the same place in both lists.
            foreach (var markerSettings in _dataBase.Locations) {
                var location = _factory.Create(markerSettings.Uid);

                _locations.Add(location);

                var marker = Object.Instantiate(_dataBase.MarkerPrefab);
                _markers.Add(marker);

                marker.Set(location);

                marker.Activate();
                marker.Show(true);
                marker.SetIcon(markerSettings.MarkerSprite);
                // Each marker canvas renders with the main camera that exists when this
                // constructor runs.
                marker.GetComponent<Canvas>().worldCamera = Camera.main;
                marker.transform.SetAsLastSibling();
            }
        }

        public string Uid => "Locations";

        public void Attach(Transform parent) {
            _view.Attach(parent);
        }

        public void Detach() {
            _view.Detach();
        }

        public void Listen() {
            _lookAt.Listen(OnMarker);
            // Both marker buttons and the LookAt signal, which the world raycaster fires with a
            // view Uid, lead to OnMarker.
            _view.Listen(OnMarker, _markers);
        }

        public void Unlisten() {
            _lookAt.Unlisten(OnMarker);
            _view.Unlisten();
        }

        public void ShowMarkers(bool state) {
            _isMarkerVisible = state;
            _view.ShowMarkers(state);
        }

        private void OnMarker(string uid) {
            // Hidden markers swallow clicks, so no zoom happens while ShowMarkers(false) is in
            // effect.
            if (!_isMarkerVisible) {
                return;
            }

            // An unknown uid makes Find return null, and the signal is fired with null.
            _zoomIn.Fire(_locations.Find(f => f.Uid == uid));
        }

        /// <summary>
        /// Unlike OnMarker, this ignores whether markers are visible.
        /// </summary>
        public void Focus(string uid) {
            _zoomIn.Fire(_locations.Find(f => f.Uid == uid));
        }
    }
}
