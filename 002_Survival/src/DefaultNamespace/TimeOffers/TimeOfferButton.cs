using System;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.TimeOffers
{
    /// <summary>
    /// HUD icon of one running time offer: its icon, the time left, and a click that passes the
    /// offer's shop uid.
    /// </summary>
    public class TimeOfferButton : MonoBehaviour
    {
        [SerializeField] private UISimpleButton _button;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _time;

        public string Uid { get; private set; }

        public void Listen(Action<string> onClick, string uid)
        {
            Uid = uid;
            _button.Listen(onClick, uid);
        }

        public void Unlisten()
        {
            _button.Unlisten();
        }

        public void SetIcon(string icon)
        {
            UISupport.SetSprite(_icon, icon);
        }

        /// <summary>
        /// Time left in ticks, shown as h:mm:ss.
        /// </summary>
        public void SetTime(long ticks)
        {
            var time = TimeSpan.FromTicks(Math.Max(0L, ticks));
            _time.text = $"{(int)time.TotalHours}:{time.Minutes:00}:{time.Seconds:00}";
        }
    }
}
