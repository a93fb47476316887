using System;
using System.Collections.Generic;
using Survival.Components;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Survival.Controllers
{
    /// <summary>
    /// Items drifting by the raft: every Interval seconds one of Items (one of Rare, RareChance
    /// likely; its prefab from ItemPrefabs) appears Distance ahead of the player on the water and drifts back with the
    /// current; past Distance behind, it sinks. A caught item (IsFloating cleared) no longer
    /// drifts. RenewSpawnFloatingItems sinks the ones afloat and starts again; TestSpawnPickable
    /// puts one of a uid straight ahead.
    /// </summary>
    public class FloatingItemsSpawner : IInitializable, ITickable, IDisposable
    {
        [Serializable]
        public class Settings
        {
            public string[] Items = {"Plank", "Wood", "Leaf", "Plastic", "Coconut"};
            /// <summary>The dublon chest and the superbox float by now and then.</summary>
            public string[] Rare = {"DublonStatic", "Superbox"};
            public float RareChance = 0.02f;
            public float Interval = 4f;
            /// <summary>How far ahead items appear, and how far behind they sink.</summary>
            public float Distance = 30f;
            /// <summary>Sideways spread either way.</summary>
            public float Spread = 6f;
            /// <summary>The current, in units per second.</summary>
            public float Speed = 1.5f;
        }

        private readonly IPrefabProvider _prefabs;
        private readonly Movement _player;
        private readonly DiContainer _container;
        private readonly RenewSpawnFloatingItems _renew;
        private readonly TestSpawnPickable _testSpawn;
        private readonly Settings _settings;
        private readonly List<FloatingItemComponent> _floating = new List<FloatingItemComponent>();
        private float _next;

        public FloatingItemsSpawner(IPrefabProvider prefabs, Movement player, DiContainer container, RenewSpawnFloatingItems renew,
            TestSpawnPickable testSpawn, Settings settings)
        {
            _prefabs = prefabs;
            _player = player;
            _container = container;
            _renew = renew;
            _testSpawn = testSpawn;
            _settings = settings;
        }

        public void Initialize()
        {
            _renew.Listen(OnRenew);
            _testSpawn.Listen(OnTestSpawn);
            _next = Time.time + _settings.Interval;
        }

        public void Dispose()
        {
            _renew.Unlisten(OnRenew);
            _testSpawn.Unlisten(OnTestSpawn);
        }

        public void Tick()
        {
            if (Time.time >= _next && _settings.Items.Length > 0)
            {
                _next = Time.time + _settings.Interval;
                var items = _settings.Rare.Length > 0 && Random.value < _settings.RareChance ? _settings.Rare : _settings.Items;
                Spawn(items[Random.Range(0, items.Length)], Random.Range(-_settings.Spread, _settings.Spread));
            }

            var drift = Vector3.back * (_settings.Speed * Time.deltaTime);
            foreach (var item in _floating.ToArray())
            {
                if (item == null || !item.IsFloating)
                {
                    _floating.Remove(item);
                    continue;
                }

                item.transform.position += drift;
                if (item.transform.position.z < _player.Position.z - _settings.Distance)
                {
                    _floating.Remove(item);
                    UnityEngine.Object.Destroy(item.gameObject);
                }
            }
        }

        private void OnRenew()
        {
            foreach (var item in _floating)
            {
                if (item != null)
                {
                    UnityEngine.Object.Destroy(item.gameObject);
                }
            }

            _floating.Clear();
            _next = Time.time;
        }

        private void OnTestSpawn(string uid)
        {
            Spawn(uid, 0f);
        }

        /// <summary>On the water, Distance ahead of the player and aside by offset.</summary>
        private void Spawn(string uid, float offset)
        {
            var position = new Vector3(_player.Position.x + offset, _player.WaterLevel(), _player.Position.z + _settings.Distance);
            var item = _container.InstantiatePrefab(_prefabs.Get(uid));
            item.transform.position = position;
            var floating = item.GetComponent<FloatingItemComponent>();
            floating.IsFloating = true;
            _floating.Add(floating);
        }
    }
}
