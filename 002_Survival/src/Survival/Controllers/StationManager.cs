using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Construct.Replace.Signals;
using Statistics.Signals;
using Survival.Components;
using Survival.Helpers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    /// <summary>
    /// Builds a StationInstance for every placed station (uid "&lt;station&gt;.&lt;section&gt;") from the
    /// Stations asset, with storages "&lt;container&gt;.&lt;section&gt;" and entries kept by the
    /// ContainersFactory, runs their production once a second and opens the station the player
    /// chose (OpenStation; the action button fires it for the station the player looks at): an
    /// upgradable station in its crafting window, the lottery box in its own, any other in the
    /// backpack window with the panel named after its kind.
    /// </summary>
    public class StationManager : IInitializable, ITickable, IDisposable
    {
        private const string Upgradable = "StationUpgradable";
        private const string LotteryBox = "LotteryBox";
        /// <summary>How far the player reaches a station, and its layer (set by the Builder).</summary>
        private const float Reach = 4f;
        private const int StationLayer = 19;

        private readonly Stations _stations;
        private readonly ContainersFactory _containers;
        private readonly AnalyticsManager _analytics;
        private readonly CollectItems _collectItems;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly ProcessesManager _processesManager;
        private readonly AddItem _addItem;
        private readonly OpenStation _openStation;
        private readonly Transitions _transitions;
        private readonly PressButton _pressButton;
        private readonly Caster _caster;
        private readonly ReplaceSignals _replaceSignals;
        /// <summary>Build or replace mode is on, or ended on this frame: its tap places a piece and opens nothing.</summary>
        private bool _placing;
        private int _placingEndFrame = -1;

        private readonly Dictionary<string, StationInstance> _instances = new Dictionary<string, StationInstance>();
        private readonly Dictionary<string, UIStationComponent> _components = new Dictionary<string, UIStationComponent>();
        private long _lastRefresh;

        public StationManager(Stations stations, Items items, ContainersFactory containers, AnalyticsManager analytics,
            CollectItems collectItems, StatisticsAdd statisticsAdd, ProcessesManager processesManager, AddItem addItem,
            OpenStation openStation, Transitions transitions, PressButton pressButton, Caster caster, ReplaceSignals replaceSignals)
        {
            _replaceSignals = replaceSignals;
            _pressButton = pressButton;
            _caster = caster;
            _stations = stations;
            _containers = containers;
            _analytics = analytics;
            _collectItems = collectItems;
            _statisticsAdd = statisticsAdd;
            _processesManager = processesManager;
            _addItem = addItem;
            _openStation = openStation;
            _transitions = transitions;
            // Recipes and upgrades hold uids until they are joined to the items.
            _stations.Inject(items);
        }

        /// <summary>The station the player opened last.</summary>
        public StationInstance Current { get; private set; }

        public void Initialize()
        {
            _openStation.Listen(OnOpenStation);
            _pressButton.Listen(OnPress);
            _replaceSignals.CraftBuilding.Listen(OnPlacingStart);
            _replaceSignals.InitReplace.Listen(OnPlacingStart);
            _replaceSignals.ResetReplace.Listen(OnPlacingEnd);
        }

        public void Dispose()
        {
            _openStation.Unlisten(OnOpenStation);
            _pressButton.Unlisten(OnPress);
            _replaceSignals.CraftBuilding.Unlisten(OnPlacingStart);
            _replaceSignals.InitReplace.Unlisten(OnPlacingStart);
            _replaceSignals.ResetReplace.Unlisten(OnPlacingEnd);
        }

        private void OnPlacingStart()
        {
            // The replace button's second tap ends replace mode (ResetReplace) with the same signal.
            if (_placingEndFrame != Time.frameCount)
            {
                _placing = true;
            }
        }

        private void OnPlacingEnd()
        {
            _placing = false;
            _placingEndFrame = Time.frameCount;
        }

        private void OnPress(HudControlsManager.TypeButtons button)
        {
            if (button != HudControlsManager.TypeButtons.Action || _placing || _placingEndFrame == Time.frameCount)
            {
                return;
            }

            var station = Aimed();
            if (station != null)
            {
                _openStation.Fire(station);
            }
        }

        /// <summary>The built station the player looks at within reach, if any.</summary>
        public UIStationComponent Aimed()
        {
            return _caster.Cast<UIStationComponent>(Reach, 1 << StationLayer);
        }

        /// <summary>A built station of the kind given (e.g. "Canopy") standing on the raft, if any.</summary>
        public UIStationComponent FindBuilt(string station)
        {
            return _components.Values.FirstOrDefault(component => component != null && component.Station == station);
        }

        public void InitializeStation(UIStationComponent component)
        {
            _components[component.Uid] = component;
            if (_instances.ContainsKey(component.Uid))
            {
                return;
            }

            var station = _stations.Find(component.Station);
            if (station == null)
            {
                Debug.LogErrorFormat("[StationManager] no station \"{0}\" in Stations", component.Station);
                return;
            }

            var section = Section(component.Uid);
            var storages = (station.Containers ?? new Storage.Settings[0])
                .Select(s => _containers.Container(new Storage.Settings {Uid = s.Uid + "." + section, Size = s.Size, Resizable = s.Resizable}))
                .ToArray();
            var entries = (station.Entries ?? new LongEntry[0])
                .Select(e => _containers.Entry(component.Uid + "." + e.Key, e))
                .ToArray();

            var instance = new StationInstance(component.Uid, station, storages, entries, _analytics, _collectItems,
                _statisticsAdd, _processesManager, _addItem);
            _instances[component.Uid] = instance;
            // A collector's last output cells stay closed until a video opens them ("Video<i>" = 1).
            var videos = instance.Data.Where(e => e.Key.StartsWith("Video")).ToArray();
            for (var i = 0; instance.StorageOutput != null && i < videos.Length; i++)
            {
                instance.StorageOutput.Cells[instance.StorageOutput.Cells.Length - videos.Length + i].SetAvailable(videos[i].Value == 1);
            }

            if (CanRefresh(instance))
            {
                instance.Refresh(Now());
            }
        }

        public StationInstance FindInstance(string uid)
        {
            return _instances.TryGetValue(uid, out var instance) ? instance : null;
        }

        /// <summary>
        /// The instances of one station kind, e.g. every "ChestNormal".
        /// </summary>
        public IEnumerable<StationInstance> FindStations(string station)
        {
            return _instances.Values.Where(x => x.Name == station);
        }

        /// <summary>
        /// A moved station keeps its instance; only its scene object is taken anew.
        /// </summary>
        public void Replace(UIStationComponent component)
        {
            if (_instances.ContainsKey(component.Uid))
            {
                _components[component.Uid] = component;
            }
            else
            {
                InitializeStation(component);
            }
        }

        public void Tick()
        {
            var now = Now();
            if (now == _lastRefresh)
            {
                return;
            }

            _lastRefresh = now;
            foreach (var instance in _instances.Values)
            {
                if (CanRefresh(instance))
                {
                    instance.Refresh(now);
                }
            }
        }

        private void OnOpenStation(UIStationComponent component)
        {
            if (!_instances.ContainsKey(component.Uid))
            {
                InitializeStation(component);
            }

            Current = FindInstance(component.Uid);
            if (Current == null)
            {
                return;
            }

            if (Current.Kind == Upgradable)
            {
                _transitions.Craft.Fire(new CraftUpgradableManager.Data {StationUid = Current.Kind});
            }
            else if (Current.Kind == LotteryBox)
            {
                _transitions.LotteryBox.Fire();
            }
            else
            {
                _transitions.Backpack.Fire(Current.Kind);
            }
        }

        /// <summary>
        /// Only producing stations with a shared "Timestamp" entry run on the clock; the bonfire
        /// keeps a timestamp per cell and runs from its panel.
        /// </summary>
        private static bool CanRefresh(StationInstance instance)
        {
            return instance.Manufacture != null && instance.Data.Any(x => x.Key == "Timestamp");
        }

        private static string Section(string uid)
        {
            var dot = uid.IndexOf('.');
            return dot < 0 ? uid : uid.Substring(dot + 1);
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<CraftUpgradableManager, CraftUpgradableManager.Data> Craft;
            public readonly OpenSignal<LotteryBoxManager> LotteryBox;

            public Transitions(WindowsController window)
            {
                Backpack = window.Window<BackpackManager, string>();
                Craft = window.Window<CraftUpgradableManager, CraftUpgradableManager.Data>();
                LotteryBox = window.Window<LotteryBoxManager>();
            }
        }
    }
}
