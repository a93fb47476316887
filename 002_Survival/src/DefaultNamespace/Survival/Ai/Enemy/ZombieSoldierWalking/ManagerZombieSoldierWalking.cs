/*
 * Adds an idle timeout and a wandering step to the soldier manager. Idle starts a 10-second
 * GameTimer. When EndGameTimer reports that timer and the zombie is still idle, it fires Fail so
 * the sequence moves on; in any other step the timer restarts at 12 seconds. Every Done report
 * also restarts the 10-second timer. Marker 5 walks toward a random nearby drop container through
 * MoveToNearObject. _isListen keeps the EndGameTimer subscription single; it is removed on death,
 * or when the object is gone or the active scene is not "Game".
 */
using System.Collections.Generic;
using Acme.Utils;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier;
using Installers;
using Survival.Ai.Enemy.Interfaces;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldierWalking
{
    public class ManagerZombieSoldierWalking : ManagerZombieSoldier
    {
        [Inject] private GameTimer _gameTimer;
        [Inject] private EndGameTimer _endTimer;
        /// <summary>
        /// Id of the latest timer; restarting overwrites it, so EndTimer ignores timers started
        /// earlier.
        /// </summary>
        private int _timerId;
        private bool _isListen;

        public override void ActionStart()
        {
            if (_sequence == null)
                GenerateLogic();
            if (GetObject == null)
                return;
            Debug.Log("marker=" + _markerForSequence);      
            switch (_markerForSequence)
            {
                case 0:
                    // The timer is restarted here even when DoAction1 has already started one, so
                    // only this newest id counts.
                    _timerId = _gameTimer.Start(10f, true);
                    _move.StartAnimation("Idle", DoAction1);
                    _move.Idle(_model.MovementSpeed.ToString(),_model.AttackRange.ToString(),_playerInWater.ToString());
                    break;
                case 1:
                    _move.StartAnimation("Move", DoAction1);
                    _move.MoveTo(1f,DoAction2);
                    break;
                case 2:
                    _attack.StartAnimation("Attack", DoAction1);
                    _attack.MeleeAttack(_model.AttackRange.ToString(),_model.AttackSpeed.ToString(),ScoreDamage().ToString());
                    break;
                case 3:
                    Unlisten();
                    _move.Stop();
                    _attack.Stop();
                    _damageable.DestroyEnemyMarker();
                    _damageable.StartDieAnimation("Die",0.75f,DoAction1);
                    break;
                case 4:
                    MakeDropContainer();
                    _damageable.CreateMarkerForPickUp();
                    break;
                case 5:
                    // Wanders toward a drop container; arrival reports Done, and the walk callback
                    // reports Fail.
                    _move.StartAnimation("Move",DoAction1);
                    _move.MoveToNearObject(0.4f,DoAction2);
                    break;
            }
        }

        /// <summary>
        /// Reports Done as the base does, then starts a fresh 10-second timer for the next step.
        /// </summary>
        protected override void DoAction1()
        {
            base.DoAction1();
            _timerId = _gameTimer.Start(10f, true);
        }

        /// <summary>
        /// Replaces the base setup to add the end-timer subscription before creating the marker and
        /// listening for swimming.
        /// </summary>
        protected override void GenerateLogic()
        {
            Listen();
            _damageable.CreateEnemyMarker(false);
            _swimmingSignal.Listen(OnPlayerSwimming);
            _sequence = new List<Step>
            {
                new Step(0,1,5,0),
                new Step(1,0,2), //move
                new Step(2,1,1), //attack
                new Step(3,4,0), //die
                new Step(4,-1,-1,-1), // До сих пор не до конца реализовано - когда зомби умер, но при этом нужно позволить игроку сидеть в лодке
                new Step(5,1,0), // Уходит на случай, если заболоченный игрок
            };
        }

        private void Listen()
        {
            if (_isListen)
                return;
            _endTimer.Listen(EndTimer);
            _isListen = true;
        }

        private void Unlisten()
        {
            if (!_isListen)
                return;
            _endTimer.Unlisten(EndTimer);
            _isListen = false;
        }
        
        /// <summary>
        /// Handles only the latest timer. Outside idle it waits 12 more seconds; when idle it
        /// reports Fail.
        /// </summary>
        private void EndTimer(int timerId)
        {
            if (_timerId != timerId)
                return;
            // Unsubscribes and stops when the object or component is destroyed or the active scene
            // is not "Game".
            if (_obj == null || this == null || SceneManager.GetActiveScene().name != "Game")
            {
                Unlisten();
                return;
            }
            if (_markerForSequence != 0)
            {
                _timerId = _gameTimer.Start(12f, true);
                return;
            }
            _actionDone.Fire(GetUid, TypeEndAction.Fail);
        }
    }
}
