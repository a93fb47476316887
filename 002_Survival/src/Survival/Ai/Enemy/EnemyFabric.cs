using System;
using System.Collections.Generic;
using Acme.Gui.Signals;
using DamageSystem.HelthBar;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.Enemy.ZombieAI;
using DefaultNamespace.Survival.Ai.Enemy.ZombieCommando;
using DefaultNamespace.Survival.Ai.Enemy.ZombieCommandoOnRaft;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldierWalking;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerOnRaft;
using DefaultNamespace.Survival.Ai.EnemyShark;
using DropContainers;
using Statistics.Signals;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Islands.Data.Enemies;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Ai.Enemy
{
    /// <summary>
    /// Creates enemies (prefab + the manager named by the Managers asset) and keeps the live ones
    /// by their object; all of them pause with the game.
    /// </summary>
    public class EnemyFabric : IDisposable
    {
        private readonly DiContainer _container;
        private readonly Managers _managers;
        private readonly Settings _settings;
        private readonly Pause _pause;
        private readonly HealthBarManager _healthBars;
        private readonly DropContainerManager _dropContainers;
        private readonly StatisticsInc _statisticsInc;
        private readonly Dictionary<GameObject, IEnemyManager> _enemies = new Dictionary<GameObject, IEnemyManager>();

        public EnemyFabric(DiContainer container, Managers managers, Settings settings, Pause pause, HealthBarManager healthBars,
            DropContainerManager dropContainers, StatisticsInc statisticsInc)
        {
            _statisticsInc = statisticsInc;
            _dropContainers = dropContainers;
            _container = container;
            _managers = managers;
            _settings = settings;
            _pause = pause;
            _healthBars = healthBars;
            _pause.Listen(OnPause);
        }

        public void Dispose()
        {
            _pause.Unlisten(OnPause);
        }

        /// <summary>
        /// Spawns the enemy with this uid and starts it; null when its model, prefab or manager is
        /// unknown.
        /// </summary>
        public IEnemyManager Create(string uid, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var model = _settings.Models.Find(m => m.Uid == uid);
            var prefab = _settings.Prefabs.Find(p => p != null && p.name == uid);
            var data = _managers.Get(uid);
            if (model == null || prefab == null || data == null)
            {
                Debug.LogError("[EnemyFabric] can't create enemy " + uid);
                return null;
            }

            var obj = parent == null ? _container.InstantiatePrefab(prefab) : _container.InstantiatePrefab(prefab, parent);
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            var manager = CreateManager(data.Manager);
            if (manager == null)
            {
                Debug.LogError("[EnemyFabric] no manager of kind " + data.Manager + " for enemy " + uid);
                Object.Destroy(obj);
                return null;
            }

            // The body is loot once the enemy is dead (its drop container is switched on then).
            var loot = obj.GetComponent<DropContainerComponent>();
            if (loot != null)
                _dropContainers.CreateContainer(loot);
            manager.Initialiaze(obj, model);
            _enemies[obj] = manager;
            manager.StartEnemy();
            return manager;
        }

        public IEnemyManager GetManager(GameObject obj)
        {
            return obj != null && _enemies.TryGetValue(obj, out var manager) ? manager : null;
        }

        /// <summary>
        /// A copy, so callers may destroy enemies while going through it.
        /// </summary>
        public Dictionary<GameObject, IEnemyManager> GetManagers()
        {
            return new Dictionary<GameObject, IEnemyManager>(_enemies);
        }

        /// <summary>
        /// The enemy is no longer live; its body stays (as loot) when keepBody is set, as a dead
        /// enemy's does.
        /// </summary>
        public void Destroy(GameObject obj, bool keepBody)
        {
            if (obj == null)
                return;
            // A body kept is a death: the player's kill.
            if (_enemies.Remove(obj) && keepBody)
                _statisticsInc.Fire("player.enemyKills");
            _healthBars.Remove(obj);
            if (!keepBody)
                Object.Destroy(obj);
        }

        private BaseEnemyManager CreateManager(TypeManager type)
        {
            switch (type)
            {
                case TypeManager.Zombie: return _container.Instantiate<ManagerZombie>();
                case TypeManager.Swimmer: return _container.Instantiate<ManagerSwimmer>();
                case TypeManager.SwimmerOnRaft: return _container.Instantiate<ManagerSwimmerOnRaft>();
                case TypeManager.Commando: return _container.Instantiate<ManagerCommando>();
                case TypeManager.CommandoOnRaft: return _container.Instantiate<ManagerCommandoOnRaft>();
                case TypeManager.ZombieSoldier: return _container.Instantiate<ManagerZombieSoldier>();
                case TypeManager.ZombieSoldierWalking: return _container.Instantiate<ManagerZombieSoldierWalking>();
                case TypeManager.Shark: return _container.Instantiate<ManagerEnemyShark>();
                default: return null;
            }
        }

        private void OnPause(bool pause)
        {
            foreach (var enemy in GetManagers().Values)
            {
                if (pause)
                    enemy.Pause();
                else
                    enemy.Resume();
            }
        }

        [Serializable]
        public class Settings
        {
            public List<EnemyModel> Models = new List<EnemyModel>();
            /// <summary>
            /// One prefab per enemy, named by its uid.
            /// </summary>
            public List<GameObject> Prefabs = new List<GameObject>();
        }
    }
}
