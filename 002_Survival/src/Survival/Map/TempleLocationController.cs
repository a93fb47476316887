/*
 * Temple map location; it delegates attach, listen and position to the view bound with id
 * "Temple". Its button opens the map event window, passing "Temple" as the argument.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Map {
    /// <summary>
    /// This location has a view and a marker; its button shows its event.
    /// </summary>
    public class TempleLocationController : ILocation {
        private readonly LocationView _view;
        /// <summary>
        /// Open signal for the map event window, taking a string argument.
        /// </summary>
        private readonly OpenSignal<MapEventWindowManager, string> _event;

        public TempleLocationController([Inject(Id = "Temple")] LocationView view, WindowsController windows) {
            _view = view;
            _event = windows.Window<MapEventWindowManager, string>();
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
            // The Uid is the event id sent to the window.
            _event.Fire(Uid);
        }

        public void SetState(bool state) {
            _view.SetState(state);
        }
    }
}
