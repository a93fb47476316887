using Acme.Gui.Interfaces;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// Lends the HUD's status bar (health, hunger, thirst) to the top slot of a window and gives
    /// it back to its HUD place on Detach.
    /// </summary>
    public class HealthManager : IPanel
    {
        private readonly UIHudStatusBar _view;
        private Transform _home;

        public HealthManager(UIHudStatusBar view)
        {
            _view = view;
        }

        /// <summary>The id the world map window finds its top slot's panel by.</summary>
        public string Uid => "Health";

        public void Attach(Transform parent)
        {
            if (_home == null)
            {
                _home = _view.transform.parent;
            }

            _view.Attach(parent);
        }

        public void Detach()
        {
            if (_home != null)
            {
                _view.transform.SetParent(_home, false);
                _home = null;
            }
        }

        /// <summary>
        /// The bar keeps the HUD's listeners while it is lent, so a window adds none of its own.
        /// </summary>
        void IPanel.Listen()
        {
        }

        void IPanel.Unlisten()
        {
        }
    }
}
