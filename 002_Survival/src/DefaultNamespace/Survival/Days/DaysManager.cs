/*
 * Counts in-game days on a HUD panel. Each Step moves the panel's sun icons to the sun's state.
 * When the state is lower than it was on the previous Step, it counts a new day, saves it and
 * shows it. Attach loads the saved count (1 if none), so it must run before Step uses _day.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Interfaces;
using Other;
using Spreadsheets.Stepables;
using Survival;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.Survival.Days
{
    public class DaysManager : IHud, IStepable
    {
        private readonly DaysView _panel;
        private readonly Sun _sun;
        private readonly IDataService _dataService;
        public const string SAVE_KEY = "days.in.game";
        /// <summary>
        /// Sun state seen at the previous Step, used to detect the wrap.
        /// </summary>
        private float _lastState;

        private int _day;

        public DaysManager(DaysView panel, Sun sun, IDataService dataService)
        {
            _panel = panel;
            _sun = sun;
            _dataService = dataService;
        }

        public string Uid => "Days";

        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            _panel.transform.SetAsLastSibling();

            Load();
            _panel.SetDays(_day);
        }

        public void Detach() => _panel.Detach();

        public void Listen()
        {
        }
        
        public void Unlisten()
        {
        }

        public bool IsPaused { get; private set; }

        public void Step()
        {
            _panel.RotateSun(_sun.State);

            // A drop, e.g. from 0.98 to 0.02, means the sun's cycle restarted.
            if (_lastState > _sun.State)
            {
                _day++;
                Save();
                _panel.SetDays(_day);
            }

            _lastState = _sun.State;
        }

        private void Load()
        {
            _day = _dataService.GetInt(SAVE_KEY, 1);
        }

        private void Save()
        {
            _dataService.SetInt(SAVE_KEY, _day);
            // Written out at once on each new day.
            _dataService.Save();
        }
    }
}
