using Acme.Helpers;
using Acme.Utils;
using Containers.Controllers;
using System;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class CraftStudiedStudyInProgressSubPanel : MonoBehaviour
    {
        [SerializeField] private Text _timer;
        [SerializeField] private Text _speedUpForGoldCost;
        [SerializeField] private Text _speedUpForVideoCost;

        [SerializeField] private UISimpleButton _speedUpForVideo;
        [SerializeField] private UISimpleButton _speedUpForGold;

        [SerializeField] private GameObject _disableSpeedUp;
        [SerializeField] private Text _disableTimerText;

        private const int DISABLE_SECONDS = 15;
        private const int MIN_SECONDS_FOR_VIDEOBUTTON = 20;
        /// <summary>
        /// Deadline in DateTime ticks. It starts at 0, so before StartDisableTimer is called the
        /// deadline has already passed and the video button can show.
        /// </summary>
        private long _disableTimerCounter;
        /// <summary>
        /// Remaining study seconds from the last Set call. ShowVideoSpeedupButton reads it.
        /// </summary>
        private int _remainingTime;

        public void Listen(Action onSpeedUpForGold, Action onSpeedUpForVideo, Action onStudyComplete)
        {
            _speedUpForGold.Listen(onSpeedUpForGold);
            _speedUpForVideo.Listen(onSpeedUpForVideo);
        }

        public void StartDisableTimer()
        {
            // 150,000,000 ticks of 100 ns each equals 15 seconds from now.
            _disableTimerCounter = DateTime.Now.Ticks + 150000000;
        }

        public void Unlisten()
        {
            _speedUpForGold.Unlisten();
            _speedUpForVideo.Unlisten();
        }

        public void ShowVideoSpeedupButton(bool show)
        {
            if (_remainingTime < MIN_SECONDS_FOR_VIDEOBUTTON)
            {
                _speedUpForVideo.gameObject.SetActive(false);
                _disableSpeedUp.SetActive(false);
                return;
            }

            _speedUpForVideo.gameObject.SetActive(show);
            _disableSpeedUp.SetActive(!show);
        }

        public void SetDisableTimer(string time) => _disableTimerText.text = time;

        public void Set(int timer, int cost, string time)
        {
            _remainingTime = timer;
            _speedUpForGoldCost.text = cost.ToString();
            _speedUpForVideoCost.text = time;
            _timer.text = TimeUtil.GetHMSFromSecons(timer);
        }

        private void Update()
        {
            ShowVideoSpeedupButton(_disableTimerCounter <= DateTime.Now.Ticks);

            if (_disableTimerCounter <= DateTime.Now.Ticks) return;
            // Integer division truncates, so 14.7 seconds left displays as "14".
            SetDisableTimer(((_disableTimerCounter - DateTime.Now.Ticks) / TimeSpan.TicksPerSecond).ToString());
        }
    }
}
