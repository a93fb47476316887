using System;
using Acme.Gui.Abstractions;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map
{
    /// <summary>
    /// A lobby location's event: its rewards, the hunger and thirst it asks, its price in dublons
    /// and, once started, the time left.
    /// </summary>
    public class UIMapEventView : AbstractWindowPrefab
    {
        [SerializeField] private Text _header;
        [SerializeField] private UIIslandRewardCell[] _rewards;
        [SerializeField] private Text _hunger;
        [SerializeField] private Text _thirst;
        [SerializeField] private Text _price;
        [SerializeField] private Text _time;
        [SerializeField] private UISimpleButton _start;
        [SerializeField] private UISimpleButton _quick;
        [SerializeField] private UISimpleButton _close;

        public void Listen(Action onClose, Action onStart, Action onQuick)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
            _start.Listen(onStart);
            _quick.Listen(onQuick);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _start.Unlisten();
            _quick.Unlisten();
        }

        public void Set(string header, string[] icons, int hunger, int thirst, int price)
        {
            _header.text = header;
            for (var i = 0; i < _rewards.Length; i++)
            {
                _rewards[i].gameObject.SetActive(i < icons.Length);
                if (i < icons.Length)
                {
                    _rewards[i].Set(icons[i], string.Empty);
                }
            }

            _hunger.text = hunger.ToString();
            _thirst.text = thirst.ToString();
            _price.text = price.ToString();
        }

        /// <summary>
        /// A started event shows its time left instead of the start button, and while it runs the
        /// dublon button that finishes it at once.
        /// </summary>
        public void SetTime(bool started, bool running, string time)
        {
            _start.gameObject.SetActive(!started);
            _quick.gameObject.SetActive(running);
            _time.gameObject.SetActive(started);
            _time.text = time;
        }
    }
}
