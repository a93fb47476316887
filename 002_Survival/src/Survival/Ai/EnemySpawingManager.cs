using System;
using Acme.Gui.Signals;
using DG.Tweening;
using Quests.Signals;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Models;
using Survival.Ai.Vehicles;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.Views;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Survival.Ai
{
    /// <summary>
    /// Keeps a shark around the raft: one at the start of the scene, and a new one some time after
    /// the last was killed. Zombies attack the raft on a schedule, in turn from the water (swimmers
    /// and commandos) and on the "BigRaft" (riders that jump off as it passes). The tutorial zombie
    /// comes on its "Raft" when its quest starts. Their delays wait while the game is paused.
    /// </summary>
    public class EnemySpawingManager : IInitializable, IDisposable
    {
        private const string BIG_RAFT = "BigRaft";
        private const string RAFT = "Raft";
        private const string TUTORIAL_ZOMBIE_QUEST = "Tutorial36_IslandZombie";

        private readonly EnemyFabric _fabric;
        private readonly VehiclesSpawingManager _vehicles;
        private readonly Movement _player;
        private readonly PlayerPositionManager _position;
        private readonly QuestStepStart _questStepStart;
        private readonly Settings _settings;
        private readonly Pause _pause;
        private Tween _sharkDelay;
        private Tween _attackDelay;
        private bool _isBigRaftNext;

        public EnemySpawingManager(EnemyFabric fabric, VehiclesSpawingManager vehicles, Movement player,
            PlayerPositionManager position, QuestStepStart questStepStart, Settings settings, Pause pause)
        {
            _fabric = fabric;
            _vehicles = vehicles;
            _player = player;
            _position = position;
            _questStepStart = questStepStart;
            _settings = settings;
            _pause = pause;
        }

        public void Initialize()
        {
            SpawnShark();
            _questStepStart.Listen(OnQuestStepStart);
            _pause.Listen(OnPause);
            _attackDelay = DOVirtual.DelayedCall(_settings.FirstAttackDelay, Attack);
        }

        public void Dispose()
        {
            _questStepStart.Unlisten(OnQuestStepStart);
            _pause.Unlisten(OnPause);
            _attackDelay?.Kill();
            _sharkDelay?.Kill();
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

        private void OnPause(bool pause)
        {
            if (pause)
            {
                _attackDelay?.Pause();
                _sharkDelay?.Pause();
            }
            else
            {
                _attackDelay?.Play();
                _sharkDelay?.Play();
            }
        }

        private void SpawnShark()
        {
            _sharkDelay = null;
            _fabric.Create(EnemyIndex.Shark.ToString(), _settings.SharkPosition, Quaternion.identity);
        }

        /// <summary>
        /// As the shark's attacks: none for a new player (the tutorial), in sandbox, or while the
        /// player is on an island; the turn is skipped then, not kept.
        /// </summary>
        private void Attack()
        {
            _attackDelay = DOVirtual.DelayedCall(_settings.AttackInterval, Attack);
            if (!Quests.EventQuestStarter.TutorialDone || Save.SaveGameManager.SandboxEnabled || _position.State == Position.Island)
                return;

            if (_isBigRaftNext)
            {
                var raft = _vehicles.Spawn(BIG_RAFT, _settings.BigRaft, _settings.BigRaftRoute, _settings.BigRaftSpeed);
                var seat = 0;
                for (var i = 0; i < _settings.Swimmers; i++)
                    Board(EnemyIndex.ZombieSwimmerOnRaft, raft.transform, seat++);
                for (var i = 0; i < _settings.Commandos; i++)
                    Board(EnemyIndex.ZombieCommandoOnRaft, raft.transform, seat++);
            }
            else
            {
                for (var i = 0; i < _settings.Swimmers; i++)
                    FromWater(EnemyIndex.ZombieSwimmer);
                for (var i = 0; i < _settings.Commandos; i++)
                    FromWater(EnemyIndex.ZombieCommando);
            }
            _isBigRaftNext = !_isBigRaftNext;
        }

        /// <summary>
        /// In the water at the spawn offset from the raft, turned round it by a random angle, facing it.
        /// </summary>
        private void FromWater(EnemyIndex kind)
        {
            var turn = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
            var position = turn * _settings.WaterSpawn;
            _fabric.Create(kind.ToString(), position, Quaternion.LookRotation(new Vector3(-position.x, 0f, -position.z)));
        }

        private void Board(EnemyIndex kind, Transform raft, int seat)
        {
            _fabric.Create(kind.ToString(), raft.position + Vector3.right * (seat * _settings.RiderSpacing), raft.rotation, raft);
        }

        /// <summary>
        /// No first-commit line spawns the tutorial zombie: it comes when its quest (kill a "Zombie")
        /// starts or is resumed on a load, on its "Raft" from ahead of the player, holding near him
        /// until he looks at it.
        /// </summary>
        private void OnQuestStepStart(string quest, int step)
        {
            if (quest != TUTORIAL_ZOMBIE_QUEST || step != 0)
                return;

            var player = _player.transform;
            var turn = Quaternion.Euler(0f, player.eulerAngles.y, 0f);
            var route = new Vector3[_settings.ZombieRoute.Length];
            for (var i = 0; i < route.Length; i++)
                route[i] = player.position + turn * _settings.ZombieRoute[i];
            var raft = _vehicles.Spawn(RAFT, _settings.Raft, route, _settings.ZombieRaftSpeed);
            _fabric.Create(EnemyIndex.Zombie.ToString(), raft.transform.position, turn * Quaternion.Euler(0f, 180f, 0f), raft.transform);
        }

        [Serializable]
        public class Settings
        {
            public float SharkRestartDelay = 120f;
            public Vector3 SharkPosition = new Vector3(0f, -0.5f, -15f);

            [Header("Zombie attacks")]
            public float FirstAttackDelay = 180f;
            public float AttackInterval = 300f;
            /// <summary>
            /// Swimmers and commandos of each attack, from the water or on the BigRaft.
            /// </summary>
            public int Swimmers = 2;
            public int Commandos = 1;
            /// <summary>
            /// Where an attack from the water starts, from the raft (turned round it at random).
            /// </summary>
            public Vector3 WaterSpawn = new Vector3(0f, -0.5f, 20f);

            /// <summary>
            /// The BigRaft's route past the raft, as its riders steer it: it slows at point 1,
            /// they jump off at points 2–4 (it waits for each), it speeds up at 5 and 6 and is
            /// gone at 7.
            /// </summary>
            public GameObject BigRaft;
            public Vector3[] BigRaftRoute =
            {
                new Vector3(-40f, 0f, 8f), new Vector3(-8f, 0f, 8f), new Vector3(-4f, 0f, 8f), new Vector3(0f, 0f, 8f),
                new Vector3(4f, 0f, 8f), new Vector3(8f, 0f, 8f), new Vector3(20f, 0f, 8f), new Vector3(80f, 0f, 8f)
            };
            public float BigRaftSpeed = 4f;
            public float RiderSpacing = 0.6f;

            /// <summary>
            /// The tutorial zombie's raft: its route from the player (ahead of him; point 1 is
            /// where it waits for his look, it is gone at 2) and speed.
            /// </summary>
            public GameObject Raft;
            public Vector3[] ZombieRoute = {new Vector3(0f, 0f, 20f), new Vector3(0f, 0f, 1.5f), new Vector3(0f, 0f, -20f)};
            public float ZombieRaftSpeed = 3f;
        }
    }
}
