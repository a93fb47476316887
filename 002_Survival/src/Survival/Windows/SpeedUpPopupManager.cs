using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Dublons.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Asks before a speed-up is paid: the time a video would take off, the dublon price (free at
    /// 0) and the description ("SpeedUp.Description"); the dublons button pays through
    /// DublonSubtract, or at once when free, and runs the speed-up.
    /// </summary>
    public class SpeedUpPopupManager : AbstractWindowManager, IOpen<SpeedUpPopupManager.Data>, IPopUp
    {
        public class Data
        {
            public string VideoSpeedUp;
            public int Cost;
            public Action OnSpeedUp;
            public string Placement;
        }

        private readonly SpeedUpPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly DublonSignals _dublonSignals;
        private Data _data;

        public SpeedUpPopupManager(SpeedUpPopup view, OnBack onBack, LocalizationManager localization, DublonSignals dublonSignals) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _dublonSignals = dublonSignals;
        }

        public void Open(Data value)
        {
            _data = value;
            _view.Set(value.VideoSpeedUp, value.Cost, _localization.Get("SpeedUp", "Description"));
        }

        public override void Listen()
        {
            _view.Listen(null, OnDublons, _onBack.Fire);
        }

        private void OnDublons()
        {
            var data = _data;
            _onBack.Fire();
            if (data.Cost == 0)
            {
                data.OnSpeedUp();
                return;
            }

            _dublonSignals.DublonSubtract.Fire(data.Cost, data.OnSpeedUp, null, data.Placement);
        }
    }
}
