using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Timeline;
using Zenject;

namespace Survival.Map
{
    /// <summary>
    /// Flies the lobby camera in on the location a ZoomIn names and hands that location the input.
    /// The flight takes as long as the timeline named after the location (one second without one).
    /// </summary>
    public class MapCameraManager : IInitializable, IDisposable
    {
        /// <summary>Share of the way from the camera to the location the flight covers.</summary>
        private const float ZOOM = 0.5f;

        private readonly TimelineAsset[] _timelines;
        private readonly MapSignals.ZoomIn _zoomIn;

        private ILocation _current;

        public MapCameraManager(TimelineAsset[] timelines, MapSignals.ZoomIn zoomIn)
        {
            _timelines = timelines;
            _zoomIn = zoomIn;
        }

        public void Initialize()
        {
            _zoomIn.Listen(OnZoomIn);
        }

        public void Dispose()
        {
            _zoomIn.Unlisten(OnZoomIn);
        }

        private void OnZoomIn(ILocation location)
        {
            if (location == null)
            {
                return;
            }

            _current?.Unlisten();
            _current = location;
            _current.Listen();

            var camera = Camera.main;
            if (camera == null)
            {
                return;
            }

            var target = location.GetPosition();
            var end = Vector3.Lerp(camera.transform.position, target, ZOOM);
            var duration = GetDuration(location.Uid);
            camera.transform.DOMove(end, duration);
            camera.transform.DOLookAt(target, duration);
        }

        private float GetDuration(string uid)
        {
            var timeline = _timelines == null ? null : Array.Find(_timelines, t => t != null && t.name == uid);
            return timeline != null && timeline.duration > 0 ? (float) timeline.duration : 1f;
        }
    }
}
