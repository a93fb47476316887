/*
 * Countdown window for an island trip in progress, with ways to skip the wait. SetTimer stores an
 * absolute real-time end. Update recomputes the skip cost each frame, shows the video, coin or
 * free button that applies, and writes the remaining mm:ss. It calls Close when the count reaches
 * zero. Every skip path ends in Close, which stops updates. Close either closes the window through
 * the stored callback or, for fast trips, swaps the skip buttons for a go-to-island button. Listen
 * must be called before each showing, since it re-arms the buttons, clears the stop flag and
 * stores the close callback.
 */
using System;
using Acme.Analytics;
using Acme.Gui;
using Acme.Localization.Controllers;
using Acme.Utils;
using Adrvertise;
using Advertising.Enums;
using DefaultNamespace;
using DG.Tweening;
using Dublons.Signals;
using InteractableInterface.Signals;
using Plugins.Extensions.Acme.Utils;
using Survival.Controllers;
using Survival.Islands.Data;
using Survival.Scales;
using Survival.Scales.DataBase;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Islands.View.Windows.View
{
    public class SwimIslandWindow : MonoBehaviour
    {
        [Inject] private LocalizationManager _localization;
        [Inject] private AdvertiseShow _advertise;
        [Inject] private Boat _boat;
        [Inject] private AnalyticsManager _analytics;
        [Inject] private AnalyticsRaft _analyticsRaft;
        [Inject] private PlayerManager _player;
        [Inject] private DublonSignals _dublonsSignals;
        [Inject] private UpdateInterfaceTree _updateTree;
        
        [SerializeField] private GameObject _body;
        [SerializeField] private Text _time;
        [Header("Ускорение")]
        [SerializeField] private UISimpleButton _videoAcc;
        [SerializeField] private UISimpleButton _coinsAcc;
        [SerializeField] private UISimpleButton _freeAcc;
        [SerializeField] private UISimpleButton _goIsland;
        [SerializeField] private Text _textCost;

        /// <summary>
        /// Used once: CloseWindow invokes it and then clears it.
        /// </summary>
        private Action _onClose;
        /// <summary>
        /// Set by SetFastMoved. When true, Close keeps the window open and shows the go button
        /// instead of closing.
        /// </summary>
        private bool _isFastMovedOnIsland;
        /// <summary>
        /// Absolute realtimeSinceStartup moment when the trip ends.
        /// </summary>
        private float _timeSwim;
        /// <summary>
        /// Real-time moment of the last Pause, used by Resume to push the end time back.
        /// </summary>
        private float _pauseTime;
        /// <summary>
        /// Skip price for the remaining time, refreshed every frame by GetCost.
        /// </summary>
        private int _costAcceleration;
        /// <summary>
        /// Set by Close to freeze Update. Cleared again only by Listen.
        /// </summary>
        private bool _stop;

        /// <summary>
        /// time is in seconds. The body is shown only for trips longer than 10 s, so SetTimer(8)
        /// still runs the countdown with the body hidden.
        /// </summary>
        public void SetTimer(int time)
        {
            _timeSwim = time + Time.realtimeSinceStartup;
            _body.SetActive(time>10);
        }

        /// <summary>
        /// Trips shorter than 2 s count as fast, e.g. SetFastMoved(1) sets the flag.
        /// </summary>
        public void SetFastMoved(int time)
        {
            _isFastMovedOnIsland = time < 2;
        }

        private void Update()
        {
            if (_stop)
            {
                return;
            }
            // Computed first because each button's visibility depends on a non-zero cost.
            GetCost();
            // Video skip needs a ready ad, coin skip needs the tutorial done, and free skip is
            // offered only before it. All three hide once the cost reaches 0.
            _videoAcc.gameObject.SetActive(_advertise.IsVideoReady() && _costAcceleration > 0);
            _coinsAcc.gameObject.SetActive(TutorDone() && _costAcceleration > 0);
            _freeAcc.gameObject.SetActive(!TutorDone() && _costAcceleration > 0);

            // The cast truncates toward zero, and negatives are clamped, so an overdue trip shows
            // 00:00.
            var restTime = (int) (_timeSwim - Time.realtimeSinceStartup);

            if (restTime < 0)
            {
                restTime = 0;
            }

            // Example: 125 seconds left shows as 02:05.
            var min = restTime / 60;
            var sec = restTime % 60;

            _time.text = min.ToString("D2") + ":" + sec.ToString("D2");

            // Close sets _stop, so this fires only once per Listen.
            if (restTime == 0)
            {
                Close();
            }
        }

        private bool TutorDone()
        {
            return Quests.EventQuestStarter.TutorialDone;
        }
        
        public void Pause()
        {
            _pauseTime = Time.realtimeSinceStartup;
        }
        
        /// <summary>
        /// Shifts the end time by the paused span. Paused at 100, resumed at 130 with end 200, the
        /// new end is 230. Must follow a Pause.
        /// </summary>
        public void Resume()
        {
            _timeSwim = Time.realtimeSinceStartup - _pauseTime + _timeSwim;
        }

        private void Start()
        {
            // Reparents under UIHudController once Unity starts the component.
            transform.parent = FindObjectOfType<UIHudController>().transform;
        }

        private void GetCost()
        {
            _costAcceleration = Cost.GetInt(_timeSwim - Time.realtimeSinceStartup);
            _textCost.text = _costAcceleration.ToString();
        }
        
        /// <summary>
        /// The go button is hidden and wired to CloseWindow here. Close reveals it later for fast
        /// trips.
        /// </summary>
        public void Listen(Action onClose)
        {
            _onClose = onClose;
            _videoAcc.Listen(OnVideo);
            _coinsAcc.Listen(OnCoins);
            _freeAcc.Listen(OnFree);
            _goIsland.gameObject.SetActive(false);
            _goIsland.Listen(CloseWindow);
            _stop = false;
            // The interface-tree update is fired one second after listening, not immediately.
            DOVirtual.DelayedCall(1, () =>
            {
                _updateTree.Fire();
            });
        }

        /// <summary>
        /// Free skip: only analytics, then Close, with no payment.
        /// </summary>
        private void OnFree()
        {
            _analyticsRaft.OnTutorialEvent("island.travel.speedup");
            _analyticsRaft.OnIslandSpeedup("free");
            Close();
        }

        /// <summary>
        /// Returns silently when the balance is below the current price. Otherwise the subtraction
        /// is requested with Close passed as its callback.
        /// </summary>
        private void OnCoins()
        {
            if (_player.GetPlayerJson().Dublon < _costAcceleration)
            {
                return;
            }
            
            _analytics.Event("coin.button.click");

            if (!TutorDone())
            {
                _analyticsRaft.OnTutorialEvent("island.travel.speedup");
            }
            
            _analyticsRaft.OnIslandSpeedup("coins");
            
            _dublonsSignals.DublonSubtract.Fire(_costAcceleration, Close, null, "island_travel");
        }

        private void OnVideo()
        {
            _advertise.ShowVideo("travel", OnComleteVideo);
        }

        /// <summary>
        /// Any result other than Success leaves the timer running.
        /// </summary>
        private void OnComleteVideo(Result result)
        {
            if (result != Result.Success)
            {
                return;
            }
            _analyticsRaft.OnIslandSpeedup("video");
            Close();
        }

        /// <summary>
        /// For normal trips this closes the window at once. For fast trips, or after closing, it
        /// hides the coin and video buttons and shows the go button. The go button's active state
        /// guards against doing that twice, including the completion analytics.
        /// </summary>
        private void Close()
        {
            _stop = true;
            if (!_isFastMovedOnIsland)
            {
                CloseWindow();
                
            }
            if(_goIsland.gameObject.activeSelf)
                return;
            _coinsAcc.gameObject.SetActive(false);
            _videoAcc.gameObject.SetActive(false);
            _goIsland.gameObject.SetActive(true);
            _analyticsRaft.OnIslandComplete();
            
        }
        
        /// <summary>
        /// Clears _onClose after invoking it so a second call cannot close twice. It then hides the
        /// window and detaches the button handlers.
        /// </summary>
        private void CloseWindow()
        {
            _onClose?.Invoke();
            _onClose = null;
            gameObject.SetActive(false);
            Unlisten();
        }

        /// <summary>
        /// Detaches the video, coin and go buttons, and clears the close callback. Null checks
        /// allow calls after those references are gone.
        /// </summary>
        public void Unlisten()
        {
            _onClose = null;
            if (_videoAcc != null)
            {
                _videoAcc.Unlisten();
            }
            if (_coinsAcc != null)
            {
                _coinsAcc.Unlisten();
            }
            if (_goIsland != null)
            {
                _goIsland.Unlisten();
            }
        }
    }
}
