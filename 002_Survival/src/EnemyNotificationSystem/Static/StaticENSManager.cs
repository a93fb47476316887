/*
 * Keeps a list of live enemies and, index for index, a list of their squared distances to the
 * player, filled by the enemy create and destroy signals. Each Step rewrites the distances, drops
 * enemies whose object is gone, picks the nearest and shows the panel with that enemy's marker
 * icon, hiding it when none remain. The panel button locks input briefly, turns the player toward
 * the nearest enemy and counts a statistic. Attach must run before any enemy is created or
 * stepped, because it finds the player transform that every distance uses.
 */
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using Adrvertise;
using UnityEngine;
using Zenject;
using Survival;
using Survival.Windows;
using InteractableInterface.Signals;

namespace EnemyNotificationSystem.Static
{
    public class StaticENSManager : IStepable, IHud, IPanel
    {
        private readonly UIStaticENSPanel _panel;
        private readonly PlayerLookAt _onLookAt;
        private readonly LockInput _lockInput;
        private readonly EnemyCreate _onCreate;
        private readonly EnemyDestroy _onDestroy;
        private UpdateInterfaceTree _updateTree;
        private readonly AnalyticsRaft _analyticsRaft;

        private readonly StatisticsInc _statisticsInc;

        /// <summary>
        /// Parallel to _enemyDistances: entry i of each list describes the same enemy, so every add
        /// and removal touches both at the same index.
        /// </summary>
        private List<IEnemyManager> _enemyList;
        private List<float> _enemyDistances;
        /// <summary>
        /// Last enemy shown, compared in Step so the icon is set only when the nearest one changes.
        /// </summary>
        private IEnemyManager _nearest;
        private Transform _player;
        private ScreenState _screenState;
        private bool _isListen;

        public string Uid { get { return "StaticENSManager"; } }

        public StaticENSManager(UIStaticENSPanel panel, PlayerLookAt onLookAt, LockInput lockInput, EnemyCreate onCreate, EnemyDestroy onDestroy, StatisticsInc statisticsInc, UpdateInterfaceTree updateTree, AnalyticsRaft analyticsRaft)
        {
            _panel = panel;
            _onLookAt = onLookAt;
            _lockInput = lockInput;
            _onCreate = onCreate;
            _onDestroy = onDestroy;
            _statisticsInc = statisticsInc;
            _updateTree = updateTree;
            _analyticsRaft = analyticsRaft;
            _screenState = ScreenState.None;

            _enemyList = new List<IEnemyManager>();
            _enemyDistances = new List<float>();
        }

        public bool IsPaused { get { return false; } }

        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            _panel.transform.SetAsLastSibling();
            _player = Object.FindObjectOfType<Movement>().transform;
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
            // The flag is set only after all three subscriptions succeed; after a logged
            // ZenjectException it stays false, so the next call tries all three again.
            if (_isListen)
                return;

            try
            {
                _panel.Listen(OnLookAt);
                _onCreate.Listen(OnCreate);
                _onDestroy.Listen(OnDestroy);
                _isListen = true;
            }
            catch (ZenjectException e)
            {
                Debug.LogError("zenject exception on listen");
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
            }
        }

        public void Unlisten()
        {
            if (!_isListen)
                return;

            try
            {
                _panel.Unlisten();
                _onCreate.Unlisten(OnCreate);
                _onDestroy.Unlisten(OnDestroy);
                _isListen = false;
            }
            catch (ZenjectException e)
            {
                Debug.LogError("zenject exception on Unlisten");
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
            }
        }

        public void Step()
        {
            // RefreshList can empty both lists; FindNearest then returns null because index 0 is
            // not below a count of 0, and the panel is hidden.
            if (_enemyList.Count >= 1)
            {
                RefreshList();
                IEnemyManager nearest = FindNearest();
                if (nearest == null)
                {
                    if (_panel.IsActive)
                        _panel.Show(false);
                    return;
                }

                if (_nearest != nearest)
                    RefreshNearest(nearest);

                // Showing happens only on the change from hidden to shown, so the interface tree
                // update fires once per appearance, not on every step.
                if (!_panel.IsActive)
                {
                    _panel.Show(true);
                    _updateTree.Fire();
                }
            }
            else if (_panel.IsActive)
                _panel.Show(false);
        }

        private void OnLookAt()
        {
            if (_nearest == null)
                return;

            Transform enemy = _nearest.GetObject.transform;
            // Unity's overloaded truth test is false for a destroyed transform, so a vanished
            // enemy gets no look-at while the statistic below still counts.
            if (enemy)
            {
                float time = .1f;
                // Input is locked for the same 0.1 seconds that the look-at is given.
                _lockInput.Fire(time);
                _onLookAt.Fire(enemy.position, time);
            }

            _statisticsInc.Fire("interface.enemy." + _nearest.GetUid);
        }

        private IEnemyManager FindNearest()
        {
            int index = 0;
            // Linear scan for the smallest squared distance; with distances 9, 4 and 16 the index
            // ends at 1, and ties keep the earlier enemy.
            for (int i = 1; i < _enemyDistances.Count; i++)
            {
                if (_enemyDistances[i] < _enemyDistances[index])
                    index = i;
            }

            if (index >= _enemyList.Count)
                return null;

            return _enemyList[index];
        }

        private void RefreshNearest(IEnemyManager manager)
        {
            _nearest = manager;
            _panel.SetIcon(manager.GetModel.MarkerIcon);
        }

        private void OnCreate(IEnemyManager manager)
        {
            _enemyList.Add(manager);
            _enemyDistances.Add(GetSqrDistance(manager));
        }

        private void OnDestroy(IEnemyManager manager)
        {
            if (manager.GetTruncateUid == "SpiderTutorial.1")
            {
                _analyticsRaft.OnTutorialEvent("island.spider.killed");
            }

            _statisticsInc.Fire("player.kill." + manager.GetTruncateUid);
            // The index is taken before Remove so the distance at that same position can be
            // dropped, keeping the two lists aligned.
            int index = _enemyList.FindIndex(i => i == manager);
            _enemyList.Remove(manager);
            if (index >= 0 && index < _enemyDistances.Count)
                _enemyDistances.RemoveAt(index);
        }

        private void RefreshList()
        {
            // Walks backwards so RemoveAt only shifts entries already visited; the object check
            // uses Unity's equality, which treats destroyed objects as null.
            for (int i = _enemyDistances.Count - 1; i >= 0; i--)
            {
                if (_enemyList[i] != null && _enemyList[i].GetObject != null)
                {
                    _enemyDistances[i] = GetSqrDistance(_enemyList[i]);
                }
                else
                {
                    _enemyDistances.RemoveAt(i);
                    _enemyList.RemoveAt(i);
                }
            }
        }

        private float GetSqrDistance(IEnemyManager manager)
        {
            // Squared length skips the square root and keeps the order of distances; an offset of
            // (3, 0, 4) gives 25.
            return Vector3.SqrMagnitude(manager.GetObject.transform.position - _player.position);
        }
    }
}
