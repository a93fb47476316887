using System;
using DG.Tweening;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Models;
using UnityEngine;
using Zenject;

namespace Survival.Ai
{
    /// <summary>
    /// Keeps a shark around the raft: one at the start of the scene, and a new one some time after
    /// the last was killed.
    /// </summary>
    public class EnemySpawingManager : IInitializable
    {
        private readonly EnemyFabric _fabric;
        private readonly Settings _settings;
        private Tween _sharkDelay;

        public EnemySpawingManager(EnemyFabric fabric, Settings settings)
        {
            _fabric = fabric;
            _settings = settings;
        }

        public void Initialize()
        {
            SpawnShark();
        }

        /// <summary>
        /// A new shark comes after the restart delay; repeated calls within it bring only one.
        /// </summary>
        public void SharkRestart()
        {
            if (_sharkDelay != null && _sharkDelay.IsActive())
                return;
            _sharkDelay = DOVirtual.DelayedCall(_settings.SharkRestartDelay, SpawnShark);
        }

        private void SpawnShark()
        {
            _sharkDelay = null;
            _fabric.Create(EnemyIndex.Shark.ToString(), _settings.SharkPosition, Quaternion.identity);
        }

        [Serializable]
        public class Settings
        {
            public float SharkRestartDelay = 120f;
            public Vector3 SharkPosition = new Vector3(0f, -0.5f, -15f);
        }
    }
}
