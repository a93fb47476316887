/*
 * Connects status show and hide signals to the HUD status bar. Listen subscribes the view's
 * ShowStatus and HideStatus handlers, and Unlisten removes them. The constructor's `hide`
 * parameter is the view itself.
 */
using Survival.Views.Panels;
using Survival.Signals;

namespace Survival.Windows.Panels
{
    public class StatusManager
    {
        private readonly UIHudStatusBar _view;
        private readonly StatusSignals _status;

        public StatusManager(UIHudStatusBar hide, StatusSignals status)
        {
            _view = hide;
            _status = status;
        }

        public void Listen()
        {
            _status.Show.Listen(_view.ShowStatus);
            _status.Hide.Listen(_view.HideStatus);
        }

        public void Unlisten()
        {
            _status.Hide.Unlisten(_view.HideStatus);

            // The Hide handler has already been removed at this point. A ZenjectException thrown
            // while removing the Show handler is logged as two errors instead of propagating, so
            // Unlisten still returns normally.
            try
            {
                _status.Show.Unlisten(_view.ShowStatus);
            }
            catch (Zenject.ZenjectException e)
            {
                UnityEngine.Debug.LogError("[StatusManage.Unlisten] Zenject Error Unlisten ShowStatus");
                UnityEngine.Debug.LogError(e.Message);
            }
        }
    }
}
