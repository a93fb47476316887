/*
 * A timer panel that lets the player speed up the current trip by paying coins or watching a
 * video. While the panel is active, Update reads the remaining trip time every frame, shows it and
 * recomputes the coin price from it. It hides the panel once the time runs out. Both payment paths
 * end in JourneyManager.BoostTrip.
 */
using DefaultNamespace;
using Plugins.Extensions.Acme.Utils;
using Survival.Widgets.UI.Button;
using UnityEngine.UI;
using UnityEngine;
using Zenject;
using Dublons.Signals;
using Advertising.Enums;
using Inventory;

namespace Survival.GlobalMap.MapView.PopWindows {
    public class AnchorSwimControl : MonoBehaviour {
        [Inject] private JourneyManager _journeyManager;
        [Inject] private AdvertiseShow _advertise;
        [Inject] private DublonSignals _dublonSignals;
        
        [SerializeField] private UISimpleButton _accCoinButton;
        [SerializeField] private UISimpleButton _accVideoButton;
        [SerializeField] private Text _time;
        [SerializeField] private Text _cost;

        private int _costAcceleration;
        
        public void Show( bool show ) {
            // Opening is refused when no trip time remains, but closing always goes through.
            if(_journeyManager.GetTripRemainingTime() <= 0 & show) {
                return;
            }

            gameObject.SetActive(show);

            if(show) {
                Listen();
            }
            else {
                Unlisten();
            }
        }

        private void Listen() {
            _accCoinButton.Listen(OnCoinAcc);
            _accVideoButton.Listen(OnVideoAcc);
        }

        private void SetTime( int time ) {
            if(time <= 0) {
                Close();
                return;
            }
            
            // Shown as minutes and seconds with minutes uncapped: 125 gives 02:05 and 3700 gives
            // 61:40.
            int minute = time / 60;
            int second = time % 60;
            _time.text = minute.ToString("D2") + ":" + second.ToString("D2");
            
            // The price follows the remaining seconds, so the coin path charges whatever the last
            // Update computed.
            _costAcceleration = Cost.GetInt(time);
            _cost.text = _costAcceleration.ToString();
        }

        private void Close() {
            Show(false);
        }
        
        private void OnVideoAcc() {
            _advertise.ShowVideo("boost.anchor.video", OnSuccessVideo, null);
        }

        private void OnSuccessVideo( Result result ) {
            // Any result other than Success gives no boost.
            if(result != Result.Success) {
                return;
            }

            OnSuccess();
        }

        private void OnSuccess() {
            _journeyManager.BoostTrip();
        }

        private void OnCoinAcc() {
            // Asks for the current price to be deducted and passes OnSuccess as the callback that
            // boosts the trip.
            _dublonSignals.DublonSubtract.Fire(_costAcceleration, OnSuccess, null, "boost.anchor.coins");
        }

        private void Update() {
            SetTime(_journeyManager.GetTripRemainingTime());
        }

        private void Unlisten() {
            _accCoinButton.Unlisten();
            _accVideoButton.Unlisten();
        }
    }
}
