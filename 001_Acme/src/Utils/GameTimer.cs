using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

namespace Acme.Utils
{
    /// <summary>
    /// Countdowns in game seconds, known by int ids. A pausable timer stands still while the game
    /// is paused (Pause signal). Timers begun with Start are kept in the save data and go on after
    /// a restart; StartWithoutSave ones live for the session. When a timer ends, the signal given
    /// to the constructor (the game's EndGameTimer) fires with its id.
    /// </summary>
    public class GameTimer : ITickable, IDisposable
    {
        private const string SaveKey = "game.timers";

        private readonly ISignal<int> _onEnd;
        private readonly Pause _pause;
        private readonly IDataService _dataService;
        private readonly List<Entry> _timers = new List<Entry>();
        private int _lastId;

        public bool IsPause { get; private set; }

        public GameTimer(ISignal<int> onEnd, Pause pause, IDataService dataService)
        {
            _onEnd = onEnd;
            _pause = pause;
            _dataService = dataService;
            _pause.Listen(OnPause);

            var saved = _dataService.GetObject(SaveKey, new Saved());
            _lastId = saved.LastId;
            if (saved.Timers != null)
                _timers.AddRange(saved.Timers);
        }

        public void Dispose()
        {
            _pause.Unlisten(OnPause);
            Save();
        }

        /// <summary>
        /// A timer kept in the save data; returns its id.
        /// </summary>
        public int Start(float seconds, bool pausable)
        {
            var id = Add(seconds, pausable, false, true);
            Save();
            return id;
        }

        /// <summary>
        /// A timer for this session only; a repeating one starts over each time it ends.
        /// </summary>
        public int StartWithoutSave(float seconds, bool pausable, bool repeat)
        {
            return Add(seconds, pausable, repeat, false);
        }

        public void Tick()
        {
            var ended = new List<Entry>();
            foreach (var timer in _timers)
            {
                if (timer.Pausable && IsPause)
                    continue;
                timer.Left -= Time.deltaTime;
                if (timer.Left <= 0f)
                    ended.Add(timer);
            }

            foreach (var timer in ended)
            {
                if (timer.Repeat)
                    timer.Left += timer.Duration;
                else
                    _timers.Remove(timer);
                if (timer.Saved)
                    Save();
                _onEnd.Fire(timer.Id);
            }
        }

        private int Add(float seconds, bool pausable, bool repeat, bool saved)
        {
            var timer = new Entry
            {
                Id = ++_lastId, Duration = seconds, Left = seconds, Pausable = pausable, Repeat = repeat, Saved = saved
            };
            _timers.Add(timer);
            return timer.Id;
        }

        private void OnPause(bool pause)
        {
            IsPause = pause;
            Save();
        }

        private void Save()
        {
            _dataService.SetObject(SaveKey, new Saved { LastId = _lastId, Timers = _timers.FindAll(t => t.Saved) });
        }

        [Serializable]
        private class Entry
        {
            public int Id;
            public float Duration;
            public float Left;
            public bool Pausable;
            public bool Repeat;
            public bool Saved;
        }

        [Serializable]
        private class Saved
        {
            public int LastId;
            public List<Entry> Timers = new List<Entry>();
        }
    }
}
