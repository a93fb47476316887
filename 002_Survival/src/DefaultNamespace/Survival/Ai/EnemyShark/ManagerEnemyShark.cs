/*
 * Runs the shark through an eight-step table built on the first ActionStart. At Step 0 it idles;
 * Step 1 moves to a near object and Step 2 attacks it; Step 3 removes that construction; Steps 4
 * and 5 move and melee-attack "player"; Step 6 stops everything on death; Step 7 makes the body
 * pickable. Attacks come from a game timer (a random 240 to 420, or 180 after a destroyed piece),
 * whose end asks the attack component to begin. A timer that ends during a pause waits until
 * Resume. HP regenerates in fifths through the damageable view's RestoreHP callback.
 */
using System.Collections.Generic;
using Acme.Gui.Signals;
using Adrvertise;
using Construct.Controllers;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy;
using Installers;
using Statistics;
using Statistics.Signals;
using Survival;
using Survival.Ai;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;


namespace DefaultNamespace.Survival.Ai.EnemyShark
{
    public class ManagerEnemyShark : BaseEnemyManager
    {
        [Inject] 
        private StatisticEvent _statisticEvent;

        [Inject] 
        private StatisticsInc _statisticsInc;

        [Inject] 
        private StatisticsManager _statistics;

        [Inject] 
        private EventMessage _eventMessage;

        [Inject] 
        private Builder _builder;

        [Inject] 
        private PlayerManager _playerManager;

        [Inject] 
        private EnemySpawingManager _enemySpawingManager;

        [Inject] 
        private AnalyticsRaft _analyticsRaft;

        [Inject] 
        private PlayerOnIsland _playerOnIsland;

        [Inject]
        private Acme.Utils.GameTimer _gameTimer;
        
        [Inject]
        private EndGameTimer _endGameTimer;
        
        [Inject]
        private SharkAttacked _sharkAttacked;

        /// <summary>
        /// In the game timer's units; GetRandomAttackTime draws from 240 to 420 inclusive.
        /// </summary>
        private const int MIN_DELAY_NEXT_ATTACK = 240;
        private const int MAX_DELAY_NEXT_ATTACK = 420;
        /// <summary>
        /// The shorter delay used after Step 3 has destroyed a piece.
        /// </summary>
        private const int DELAY_ATTACK_IF_PLAYER_FOOL = 180;
        /// <summary>
        /// Also the divisor for each partial heal in RestoreHP.
        /// </summary>
        private const float TIME_TO_RESTORE_HEALTH = 5f;
        /// <summary>
        /// HP when regeneration began; each partial heal gives back a fifth of the gap between this
        /// and the max.
        /// </summary>
        private float _fixedHP;
        private bool _newPlayer;
        /// <summary>
        /// Id of the pending game timer; 0 or less means none, so StartTimerNextAttack starts no
        /// second timer while one is running.
        /// </summary>
        private int _timerNextAttack;
        private GameObject _target;
        private bool _isPlayerOnIsland;
        private bool _isPause;
        /// <summary>
        /// Set when our timer ends during a pause; Resume turns it into a new timer of 1.
        /// </summary>
        private bool _needAttack;
        
        public override void DoDamage(float damage)
        {
            base.DoDamage(damage);
            // Base runs first so _currentHp is current. A real hit that leaves the shark alive at
            // or below 80% (e.g. 80 of 100) while Step 2 is attacking breaks off the attack.
            if (damage > 0f && (_currentHp > 0f) && (_currentHp <= _model.MaxHP * 0.8) && _markerForSequence == 2)
            {
                _attack.Stop();
                _enemyDestroy.Fire(this);
                // Step 2's Fail transition is 0, which sends the shark back to idle.
                _actionDone.Fire(GetUid, TypeEndAction.Fail);
                _statisticsInc.Fire("Shark.SailAway");
                _eventMessage.Fire("SharkAttack", EventMessageType.Finish);
                // Has no effect if an attack timer is already pending.
                StartTimerNextAttack(GetRandomAttackTime());
                _sharkAttacked.Fire(false);
                _analyticsRaft.SharkAwayOfRaft();
                _target = null;
            }
        }

        public override void ActionStart()
        {
            // The table and the timer listener are set up once, on the first call.
            if (_sequence == null)
            {
                _endGameTimer.Listen(OnEndGameTimer);
                GenerateLogic();
            }

            _newPlayer = CheckNewPlayer();

            switch (_markerForSequence)
            {
                case 0:
                    _damageable.DestroyEnemyMarker();
                    StartRestoreHP();
                    _move.Idle(_model.MovementSpeed.ToString(), _newPlayer ? "newplayer" : string.Empty);
                    // A new player or a sandbox game starts no attack timer here.
                    if (!_newPlayer && !Save.SaveGameManager.SandboxEnabled)
                    {
                        StartTimerNextAttack(GetRandomAttackTime());
                    }
                    break;
                case 1:

                    // While the player is on an island, Steps 1 and 2 end as Fail, and both Fail
                    // transitions lead to Step 0.
                    if (_isPlayerOnIsland)
                    {
                        _actionDone.Fire(GetUid, TypeEndAction.Fail);
                        break;
                    }

                    StartRestoreHP();
                    // A null target fires none of the attack signals below.
                    _target = _move.MoveToNearObject(5f, null);
                    if (_target != null)
                    {
                        _analyticsRaft.SharkRaftAttack();
                        _sharkAttacked.Fire(true);
                        // The creation signal comes at Step 1; the destroy signal comes at Step 3,
                        // at Step 4 or on the 80% break-off.
                        _enemyCreate.Fire(this);
                    }
                    break;
                case 2:
                    if (_isPlayerOnIsland)
                    {
                        _actionDone.Fire(GetUid, TypeEndAction.Fail);
                        break;
                    }

                    _damageable.CreateEnemyMarker(true);
                    // SharkEvent sends the statistic and start message, then returns the "normal"
                    // argument.
                    _attack.MeleeAttack(SharkEvent());
                    break;
                case 3:
                    _attack.Stop();
                    _enemyDestroy.Fire(this);
                    RaftDestroy(_target);
                    _actionDone.Fire(GetUid, TypeEndAction.Done);
                    // Has no effect if a timer is already pending.
                    StartTimerNextAttack(DELAY_ATTACK_IF_PLAYER_FOOL);
                    _target = null;
                    break;
                case 4:
                    // Only a shark that had a target sends the end-of-attack signals when it turns
                    // to the player.
                    if (_target != null)
                    {
                        _enemyDestroy.Fire(this);
                        _sharkAttacked.Fire(false);
                    }
                    StartRestoreHP();
                    _move.MoveTo(3f);
                    break;
                case 5:
                    _attack.MeleeAttack("player", ScoreDamage().ToString(), _model.AttackSpeed.ToString());
                    break;
                case 6:
                    // Reached from OnDie: stops regeneration and both components, then plays clip
                    // 1.
                    _damageable.StopRestoreHP();
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();
                    _move.Stop();
                    _move.StartAnimation(1);
                    break;
                case 7:
                    _damageable.StopRestoreHP();
                    _damageable.CreateMarkerForPickUp();
                    MakePickable();
                    _move.Stop();
                    _attack.Stop();
                    // Both transitions of Step 7 are -1, and no Step has that Id, so later
                    // action-done signals are ignored.
                    _endGameTimer.Unlisten(OnEndGameTimer);
                    break;
            }
        }

        private void StartTimerNextAttack(int delayForNextAttack)
        {
            // Zero or less means no timer is pending.
            if (_timerNextAttack <= 0)
            {
                _timerNextAttack = _gameTimer.StartWithoutSave(delayForNextAttack, false, false);
            }
        }

        private void OnEndGameTimer(int id)
        {
            // The end-timer signal carries every timer id; only ours goes on. It is cleared first
            // so a new timer can start.
            if (id != _timerNextAttack)
                return;
            _timerNextAttack = 0;

            // Steps 6 and 7 (dying and dead) start no attack.
            if (_attack != null && _markerForSequence < 6)
            {
                if (_isPause)
                {
                    _needAttack = true;
                }
                else
                {
                    _attack.StartTimerForNextAttack();
                }
            }
        }

        public override void Pause()
        {
            base.Pause();
            _isPause = true;
        }

        public override void Resume()
        {
            base.Resume();
            _isPause = false;

            if (_needAttack)
            {
                _needAttack = false;
                StartTimerNextAttack(1);
            }
        }

        /// <summary>
        /// Replaces the base start: it listens for the island signal, sends no "fight.start" and
        /// fires no creation signal here, since Step 1 fires that.
        /// </summary>
        public override void StartEnemy()
        {
            _playerOnIsland.Listen(OnPlayerOnIsland);
            _markerForSequence = 0;
            _isDead = false;
            _damageable.SetModel(_model);
            _attack.SetUid(GetUid);
            _move.SetUid(GetUid);
            ActionStart();
        }

        private bool CheckNewPlayer()
        {
            // A new player has player data but has not finished the tutorial.
            return _playerManager.GetPlayerJson() != null && !Quests.EventQuestStarter.TutorialDone;;
        }

        /// <summary>
        /// Unlike MakeDropContainer, it keeps the colliders and does not change the tag.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            _enemyDestroy.Fire(this);
        }

        /// <summary>
        /// Unlike the base OnDie, it gives no experience and sets no drop container. It hides the
        /// bar, forces Step 6, runs it, and asks the spawner to restart the shark. A failed
        /// Unlisten is only logged.
        /// </summary>
        protected override void OnDie()
        {
            _isDead = true;
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _enemyFabric.Destroy(_obj, true);
            _analyticsRaft.SharkKilled();
            _attack.Unlisten();
            try
            {
                _playerOnIsland.Unlisten(OnPlayerOnIsland);
            }
            catch (System.Exception e)
            {
                Debug.LogError("[ManagerEnemyShark] _playerOnIsland does not contain OnPlayerOnIslnad");
            }
            _markerForSequence = 6;
            ActionStart();
            _enemySpawingManager.SharkRestart();
        }

        private void OnPlayerOnIsland(bool cond, global::Survival.Islands.Data.Index index)
        {
            _isPlayerOnIsland = cond;
        }

        private void StartRestoreHP()
        {
            // At full HP nothing starts, and _fixedHP keeps its old value.
            if (_currentHp < _model.MaxHP)
            {
                _fixedHP = _currentHp;
                _damageable.RestoreHP(TIME_TO_RESTORE_HEALTH, RestoreHP);
            }
        }

        /// <summary>
        /// Heals through negative damage. With MaxHP 100 and _fixedHP 40, each partial call heals
        /// 60 / 5 = 12. The final call heals 100, which overshoots, and base.DoDamage clamps HP to
        /// 100 through its 99% check.
        /// </summary>
        private void RestoreHP(bool endRestore)
        {
            if (endRestore)
                DoDamage(-_model.MaxHP);
            else
                DoDamage(-(_model.MaxHP - _fixedHP) / TIME_TO_RESTORE_HEALTH);
        }

        private void RaftDestroy(GameObject target)
        {
            _statisticsInc.Fire("shark.destroyBuild");
            _eventMessage.Fire("SharkAttack", EventMessageType.Finish);
            _eventMessage.Fire("SharkDestroy", EventMessageType.Timer);
            _sharkAttacked.Fire(false);

            // The statistic and messages are sent even when there is no target.
            if (target == null)
                return;
            
            var obj = target.GetComponent<ConstructionInstance>();
            if (obj == null)
                return;
            _builder.RemoveObject(obj.Uid);
            _analyticsRaft.SharkDestructPieceOfRaft();
        }

        private int GetRandomAttackTime()
        {
            // The int overload excludes its max, so the +1 lets 420 be drawn.
            return Random.Range(MIN_DELAY_NEXT_ATTACK, MAX_DELAY_NEXT_ATTACK + 1);
        }

        private string SharkEvent()
        {
            _statisticsInc.Fire("shark.event");
            _eventMessage.Fire("SharkAttack", EventMessageType.Start);
            return "normal";
        }

        private void GenerateLogic()
        {
            // Steps built with fewer arguments leave the missing transitions at 0. Steps 3 and 5
            // have only a Done transition (to 0 and 4), and Step 2's AddAction goes to 0.
            _sequence = new List<Step>
            {
                new Step(0, 1, 0, 4),
                new Step(1, 2, 0, 4),
                new Step(2, 3, 0),
                new Step(3, 0),
                new Step(4, 5, 0, 4),
                new Step(5, 4),
                new Step(6, 7, -1),
                new Step(7, -1, -1)
            };
        }
    }
}
