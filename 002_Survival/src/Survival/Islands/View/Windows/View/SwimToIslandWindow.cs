/*
 * Popup view for starting a boat trip. It shows the water, food and h:mm:ss time cost, the island
 * header and icon, and the trophy items. Trophy slots are filled in order from the given items and
 * any extra slots are hidden.
 */
using System;
using Acme.Localization.Controllers;
using Acme.Utils;
using Survival.Islands.Data;
using Survival.Scales.DataBase;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Things.Models;
using Zenject;

namespace Survival.Islands.View.Windows.View
{
    public class SwimToIslandWindow : UIPopupWindow1Button
    {
        [Inject] private LocalizationManager _localization;
        [Inject] private GameTimer _gameTimer;
        
        [SerializeField] private Text _description;
        [SerializeField] private Text _time;
        [SerializeField] private Text _water;
        [SerializeField] private Text _food;
        [SerializeField] private Image _icon;
        [Header("Кнопки")]
        [SerializeField] private GameObject _buttonSwim;

        [SerializeField] private UIUpgradableResultSlot[] _trophies;

        private int _timerId;

        /// <summary>
        /// Water and food are shown as raw numbers, and the time is formatted by SetTime.
        /// </summary>
        public void SetCost(IslandRequiredModel.CostModel cost)
        {
            _water.text = cost.Water.ToString();
            _food.text = cost.Food.ToString();
            SetTime(cost.Time);
        }

        /// <summary>
        /// second is a whole number of seconds, e.g. 3725 becomes 01:02:05.
        /// </summary>
        private void SetTime(int second)
        {
            var hour = second / 3600;
            var min = (second % 3600) / 60;
            var sec = (second % 60);
            _time.text = String.Format("{0:d2}:{1:d2}:{2:d2}", hour, min, sec);
        }

        public void SetIcon(string sprite)
        {
            Other.UISupport.UISupport.SetSprite(_icon, sprite);
        }

        public void SetHeader(string text)
        {
            _description.text = text.ToUpper();
        }

        /// <summary>
        /// Slot i gets items[i] while items last, so two items with four slots fill two and hide
        /// the other two. Slots are only hidden here, never re-enabled.
        /// </summary>
        public void SetTrophies(Item[] items)
        {
            for (int i = 0; i < _trophies.Length; i++)
            {
                if (i < items.Length)
                {
                    _trophies[i].Set(items[i], 0, true);
                }
                else
                {
                    _trophies[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
