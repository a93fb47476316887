using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// Lends the HUD's status bar (health, hunger, thirst) to the top slot of a window and gives
    /// it back to its HUD place on Detach.
    /// </summary>
    public class HealthManager
    {
        private readonly UIHudStatusBar _view;
        private Transform _home;

        public HealthManager(UIHudStatusBar view)
        {
            _view = view;
        }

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
    }
}
