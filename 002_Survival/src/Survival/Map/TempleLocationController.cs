using Acme.Gui.Interfaces;
using UnityEngine;
using Zenject;

namespace Survival.Map {
    /// <summary>
    /// This location has a view and a marker, but its button does nothing.
    /// </summary>
    public class TempleLocationController : ILocation {
        private readonly LocationView _view;

        /// <summary>
        /// The "Temple" injection id selects which LocationView instance this controller drives.
        /// </summary>
        public TempleLocationController([Inject(Id = "Temple")] LocationView view) {
            _view = view;
        }

        public string Uid => "Temple";

        public void Attach(Transform parent) {
            _view.Attach(parent);
        }

        public void Detach() {
            _view.Detach();
        }

        public void Listen() {
            _view.Listen(OnButton);
        }

        public void Unlisten() {
            _view.Unlisten();
        }

        public Vector3 GetPosition() {
            return _view.GetPosition();
        }

        public void OnButton() {
        }

        public void SetState(bool state) {
            _view.SetState(state);
        }
    }
}
