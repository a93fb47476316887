using System;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Acme.Utils;
using Advertising.Enums;
using DefaultNamespace;
using Dublons.Signals;
using Plugins.Extensions.Acme.Utils;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using static Survival.Windows.MainBoxPrizeOpenManager;

namespace Survival.Windows
{
    /// <summary>
    /// The lottery box station's window: its prizes are the results of the station's recipe, one
    /// of them given at random. Once the station's time (Duration from Timestamp, in ticks) is up
    /// it opens free; before that for a video when one is ready, else for dublons by the time
    /// left. An opening starts the time again.
    /// </summary>
    public class LotteryBoxManager : AbstractWindowManager, IStepable
    {
        private readonly UILotteryBoxWindow _view;
        private readonly OnBack _onBack;
        private readonly StationManager _stationManager;
        private readonly DublonSignals _dublonSignals;
        private readonly AdvertiseShow _advertise;
        private readonly AddItem _addItem;
        private StationInstance _instance;

        public LotteryBoxManager(UILotteryBoxWindow view, OnBack onBack, StationManager stationManager,
            DublonSignals dublonSignals, AdvertiseShow advertise, AddItem addItem) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _stationManager = stationManager;
            _dublonSignals = dublonSignals;
            _advertise = advertise;
            _addItem = addItem;
        }

        public bool IsPaused => _instance == null || !_view.gameObject.activeInHierarchy;

        public override void Listen()
        {
            _instance = _stationManager.Current;
            // The video button runs the free opening too, which plays the video while time is left.
            _view.Listen(_onBack.Fire, OnOpenFree, OnOpenFree, OnOpen);
            _view.SetPrizes(_instance.Recipes[0].Result.Select(r => new PrizeForMainBox {Item = r.Item, Count = r.Amount}).ToList());
            Step();
        }

        public void Step()
        {
            var seconds = SecondsLeft();
            if (seconds <= 0)
            {
                _view.DeactivateTimer();
                _view.SetCost(-1);
                return;
            }

            _view.SetTimer(TimeUtil.GetHMSFromSecons(seconds));
            _view.SetCost(_advertise.IsVideoReady() ? 0 : Cost.GetInt(seconds));
        }

        private void OnOpenFree()
        {
            if (SecondsLeft() <= 0)
            {
                Give();
                return;
            }

            _advertise.ShowVideo("LotteryBox", result =>
            {
                if (result == Result.Success)
                {
                    Give();
                }
            }, _instance.Name);
        }

        private void OnOpen()
        {
            _dublonSignals.DublonSubtract.Fire(Cost.GetInt(SecondsLeft()), Give, null, _instance.Name + ".open");
        }

        private void Give()
        {
            var prizes = _instance.Recipes[0].Result;
            var prize = prizes[UnityEngine.Random.Range(0, prizes.Length)];
            _addItem.Fire(prize.Thing.Uid, prize.Amount);
            Entry("Timestamp").Value = DateTime.Now.Ticks;
            Step();
        }

        private int SecondsLeft()
        {
            var ticks = Entry("Duration").Value - (DateTime.Now.Ticks - Entry("Timestamp").Value);
            return ticks <= 0 ? 0 : (int) Math.Ceiling((double) ticks / TimeSpan.TicksPerSecond);
        }

        private LongEntry Entry(string key)
        {
            return _instance.Data.First(d => d.Key == key);
        }
    }
}
