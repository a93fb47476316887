using System;
using Acme.Joys;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Zenject;

namespace Survival.Map
{
    /// <summary>
    /// The lobby camera. A ZoomIn plays the location's timeline (named after it) and flies the camera
    /// from where it is to the location's view, reckoned from the overview pose the scene starts with,
    /// and hands the location the input. The camera panel's zoom-out flies back to that overview and
    /// takes the input back; its home button focuses the Raft location, the player's home. While
    /// zoomed out the panel's touchpad turns the camera through the player's yaw and pitch axes.
    /// </summary>
    public class MapCameraManager : IInitializable, ITickable, IDisposable
    {
        private readonly TimelineAsset[] _timelines;
        private readonly MapSignals.ZoomIn _zoomIn;
        private readonly PlayableDirector _director;
        private readonly CameraPanel _panel;
        private readonly JoysPlayer _joys;
        private readonly IMap _map;
        private readonly Settings _settings;

        private ILocation _current;
        private Transform _camera;
        private Vector3 _homePosition;
        private Quaternion _homeRotation;
        private Vector3 _fromPosition;
        private Quaternion _fromRotation;
        private Vector3 _toPosition;
        private Quaternion _toRotation;

        public MapCameraManager(TimelineAsset[] timelines, MapSignals.ZoomIn zoomIn, PlayableDirector director,
            CameraPanel panel, JoysPlayerSettings joys, IMap map, Settings settings)
        {
            _timelines = timelines;
            _zoomIn = zoomIn;
            _director = director;
            _panel = panel;
            _joys = joys.Joys;
            _map = map;
            _settings = settings;
        }

        public void Initialize()
        {
            _camera = Camera.main.transform;
            _homePosition = _camera.position;
            _homeRotation = _camera.rotation;
            _zoomIn.Listen(OnZoomIn);
            _director.stopped += OnStopped;
            _panel.Init(_joys);
            // The panel's home button: the Raft location is where the player's game starts.
            _panel.Listen(OnZoomOut, () => _map.Focus(_settings.Home));
        }

        public void Dispose()
        {
            _panel.Unlisten();
            _director.stopped -= OnStopped;
            _zoomIn.Unlisten(OnZoomIn);
        }

        public void Tick()
        {
            if (_director.state == PlayState.Playing)
            {
                var t = _director.duration > 0 ? (float) (_director.time / _director.duration) : 1f;
                _camera.position = Vector3.Lerp(_fromPosition, _toPosition, t);
                _camera.rotation = Quaternion.Slerp(_fromRotation, _toRotation, t);
            }
            else if (_current == null)
            {
                var angles = _camera.eulerAngles;
                _camera.rotation = Quaternion.Euler(angles.x - _joys.Pitch.Value * _settings.Pan, angles.y + _joys.Yaw.Value * _settings.Pan, 0);
            }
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
            _panel.DisableScroll();

            var target = location.GetPosition();
            var position = Vector3.Lerp(_homePosition, target, _settings.Zoom);
            Fly(position, Quaternion.LookRotation(target - position), location.Uid);
        }

        private void OnZoomOut()
        {
            var uid = _current?.Uid;
            _current?.Unlisten();
            _current = null;
            _panel.EnableScroll();
            Fly(_homePosition, _homeRotation, uid);
        }

        private void Fly(Vector3 position, Quaternion rotation, string uid)
        {
            _fromPosition = _camera.position;
            _fromRotation = _camera.rotation;
            _toPosition = position;
            _toRotation = rotation;
            _director.Play(Array.Find(_timelines, t => t.name == uid));
        }

        private void OnStopped(PlayableDirector director)
        {
            _camera.position = _toPosition;
            _camera.rotation = _toRotation;
        }

        [Serializable]
        public class Settings
        {
            /// <summary>Share of the way from the overview to a location that its view covers.</summary>
            public float Zoom = 0.5f;
            /// <summary>Degrees the camera turns per unit of the touchpad's yaw and pitch.</summary>
            public float Pan = 0.1f;
            /// <summary>The location the home button flies to.</summary>
            public string Home = "Raft";
        }
    }
}
