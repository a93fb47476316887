/*
 * Puts the boat island on the map. Attach, detach, listening, position and state calls go to the
 * view injected under the "BoatIsland" id. A press of that view's button fires the map event
 * window's open signal with this location's Uid.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    public class BoatLocationController : ILocation, IPanel
    {
        private readonly LocationView _view;
        private readonly OpenSignal<MapEventWindowManager, string> _event;

        public BoatLocationController([Inject(Id = "BoatIsland")] LocationView view, WindowsController windows)
        {
            _view = view;
            // The signal is obtained once here, and OnButton fires it with Uid as its string
            // argument.
            _event = windows.Window<MapEventWindowManager, string>();
        }

        public string Uid{get{return "BoatIsland";}}

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen() 
        {
            _view.Listen(OnButton);
        }

        public void Unlisten() 
        {
            _view.Unlisten();
        }
        public Vector3 GetPosition()
        {
            return _view.GetPosition();
        }

        public void SetState(bool state)
        {
            _view.SetState(state);
        }

        /// <summary>
        /// The button shows the location's event.
        /// </summary>
        public void OnButton()
        {
            _event.Fire(Uid);
        }
    }
}
