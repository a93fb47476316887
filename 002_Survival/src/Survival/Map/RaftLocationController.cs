/*
 * The raft location on the map. Its button, labelled through localization, hides the map window,
 * plays a video and then loads the "Game" scene. The injected view must be the one bound with id
 * "Raft" and must be a RaftLocationView for the label to be set.
 */
using System;
using Acme.Gui.Interfaces;
using Other;
using UnityEngine;
using Zenject;

namespace Survival.Map {
    public class RaftLocationController : ILocation {
        private readonly LocationView _view;
        private readonly Loading _loading;
        private readonly MyVideoPlayer _videoPlayer;

        public RaftLocationController(
            [Inject(Id = "Raft")] LocationView view,
            Loading loading,
            MyVideoPlayer videoPlayer) {
            _view = view;
            _loading = loading;
            _videoPlayer = videoPlayer;
        }

        public string Uid => "Raft";

        public void Attach(Transform parent) {
            _view.Attach(parent);
        }

        public void Detach() {
            _view.Detach();
        }

        public void Listen() {
            _view.Listen(OnButton);
            // Listen must come before the label is set, because RaftLocationView fetches its text
            // component in Listen; the cast throws if the view has another type.
            var uid = SetButtonUid();
            ((RaftLocationView) _view).SetButtonName(uid);
        }

        public void Unlisten() {
            _view.Unlisten();
        }

        public Vector3 GetPosition() {
            return _view.GetPosition();
        }

        private string SetButtonUid() {
            return "StartNewGame";
        }

        public void OnButton() {
            // If no MapView is found, the video still plays.
            var mapView = UnityEngine.Object.FindObjectOfType<MapView>();
            if (mapView != null) {
                mapView.gameObject.SetActive(false);
            }

            // The scene loads only from the video's completion callback.
            _videoPlayer.ShowVideo(LoadGameLevel);
        }
        
        private void LoadGameLevel() {
            _loading.LoadScene("Game");
        }

        public void SetState(bool state) {
            _view.SetState(state);
        }
    }
}
