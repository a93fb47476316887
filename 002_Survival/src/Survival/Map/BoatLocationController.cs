using Acme.Gui.Interfaces;
using UnityEngine;
using Zenject;

namespace Survival.Map
{
    public class BoatLocationController : ILocation, IPanel
    {
        private readonly LocationView _view;

        /// <summary>
        /// The view is injected by the "BoatIsland" id, which matches Uid.
        /// </summary>
        public BoatLocationController([Inject(Id = "BoatIsland")] LocationView view) 
        {
            _view = view;
        }

        /// <summary>
        /// Must match the id of the injected view.
        /// </summary>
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
        /// Pressing the boat button does nothing.
        /// </summary>
        public void OnButton()
        {
        }
    }
}
