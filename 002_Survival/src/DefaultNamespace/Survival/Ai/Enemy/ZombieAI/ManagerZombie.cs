/*
 * Runs a zombie enemy through a fixed table of Step entries keyed by the AllZombieMoveData
 * constants. ActionStart builds that table on first use and then acts on the current marker: it
 * plays an animation, starts movement or a melee attack, or turns the body into a pickable drop.
 * Raft movement signals set _isArrived once the raft reaches point 1. Player look-at events only
 * take effect in Idle after that arrival: they report the action done one second later, pause the
 * raft and unsubscribe. OnDie reports completion and experience, then re-enters ActionStart with
 * the Die marker.
 */
using System.Collections.Generic;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Vehicles;
using DG.Tweening;
using Survival.Ai.Enemy;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieAI
{
    public class ManagerZombie : BaseEnemyManager
    {
        [Inject] 
        private VehicleDestroy _vehicleDestroy;

        [Inject]
        private VehiclePause _vehiclePause;

        [Inject]
        private VehicleManagement _vehicleManagement;

        [Inject]
        private EventMessage _eventMessage;

        [Inject]
        private PlayerLookAt _lookAt;

        /// <summary>
        /// Set only when the raft reaches point 1, and gates OnLookAt, so looking at the zombie
        /// before then does nothing.
        /// </summary>
        private bool _isArrived = false;
        
        /// <summary>
        /// The table is built lazily, so the first call works without any setup step. For Move,
        /// MoveOnRaft, Attack and Die the animation index passed equals the marker value (1, 2, 3,
        /// 4). In each of these the end callback reports the action as done.
        /// </summary>
        public override void ActionStart()
        {
            if (_sequence == null)
            {
                GenerateLogic();
            }

            switch (_markerForSequence)
            {
                case AllZombieMoveData.Idle:
                    _eventMessage.Fire("Tutorial06.02", EventMessageType.Start);
                    _move.Idle();
                    break;
                case AllZombieMoveData.Move:
                    _move.StartAnimation(1, OnEndAnimation);
                    break;
                case AllZombieMoveData.MoveOnRaft:
                    _move.StartAnimation(2, OnEndAnimation);
                    _move.MoveTo(4);
                    break;
                case AllZombieMoveData.Attack:
                    _eventMessage.Fire("Tutorial06.03", EventMessageType.Start);
                    Debug.Log("Attack is beginning");
                    // The enemy marker is removed and created again with the true flag, so the
                    // attack phase always shows a fresh marker.
                    _damageable.DestroyEnemyMarker();
                    _damageable.CreateEnemyMarker(true);
                    _move.StartAnimation(3, OnEndAnimation);
                    // MeleeAttack takes its range, damage and speed as strings, so the numeric
                    // model values are converted here.
                    _attack.MeleeAttack(_model.AttackRange.ToString(), ScoreDamage().ToString(), _model.AttackSpeed.ToString(), _model.MarkerIcon);
                    break;
                
                case AllZombieMoveData.Die: 
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();
                    _move.StartAnimation(4, OnEndAnimation);
                    break;
                
                case AllZombieMoveData.Live:
                    _eventMessage.Fire("Tutorial06.04", EventMessageType.Start);
                    // MakePickable fires _enemyDestroy before the pickup marker is created and
                    // movement is stopped.
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
            }
        }

        /// <summary>
        /// Leaves at once unless the marker is Idle and the raft has arrived. Otherwise it
        /// schedules the done report one second later, pauses the raft for 6 and stops listening,
        /// so it acts at most once per subscription.
        /// </summary>
        private void OnLookAt(Vector3 position, float time)
        {
            Debug.Log("marker=" + _markerForSequence);
            if (_markerForSequence != AllZombieMoveData.Idle)
            {
                return;
            }
            if (_isArrived == false)
            {
                return;
            }
            DOVirtual.DelayedCall(1, () =>
            {
                _actionDone.Fire(GetUid, TypeEndAction.Done);
            });
            _vehiclePause.Fire("Raft", 6);
            _lookAt.Unlisten(OnLookAt);
        }

        /// <summary>
        /// The look-at subscription is made only after the base start, and OnLookAt removes it
        /// again.
        /// </summary>
        public override void StartEnemy()
        {
            base.StartEnemy();
            _lookAt.Listen(OnLookAt);
        }

        /// <summary>
        /// Enables the drop container and moves the object to the DropContainer layer. The capsule
        /// collider is disabled only when one is present.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            var coll = _obj.GetComponent<CapsuleCollider>();
            if (coll != null)
            {
                coll.enabled = false;
            }
            _enemyDestroy.Fire(this);
        }

        /// <summary>
        /// The order matters here. The enemy is marked dead and its health bar hidden and blocked
        /// before the model is destroyed and done and experience are fired. Setting Die and calling
        /// ActionStart then removes the marker, stops the attack and plays animation 4.
        /// </summary>
        protected override void OnDie()
        {
            _isDead = true;
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _enemyFabric.Destroy(_obj, true);
            _attack.Unlisten();
            _actionDone.Fire(GetUid, TypeEndAction.Done);
            _addExpirience.Fire(GetModel.Exp);
            _markerForSequence = AllZombieMoveData.Die;
            ActionStart();
        }
        
        private void OnEndAnimation()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }
        /// <summary>
        /// Ignores every vehicle except "Raft". At point 1 it pauses the raft indefinitely
        /// (PositiveInfinity), applies a 0.4 change, marks arrival and shows the enemy marker. At
        /// point 2 it destroys the raft.
        /// </summary>
        protected override void OnVehicleMoved(string name, int point)
        {   
            if (name.Equals("Raft") == false)
            {
                return;
            }

            if (point == 1)
            {
                _vehiclePause.Fire("Raft", float.PositiveInfinity);
                _vehicleManagement.Fire("Raft", new VehiclesSpawingManager.VehicleChanges(0.4f, true));
                _isArrived = true;
                _damageable.CreateEnemyMarker();
            }

            if (point == 2)
            {
                _vehicleDestroy.Fire("Raft");
            }
        }
        
        /// <summary>
        /// Each Step begins with the marker it belongs to, followed by two or three other markers.
        /// Attack lists itself, and no Step begins with Live.
        /// </summary>
        private void GenerateLogic()
        {
            _sequence = new List<Step>
            {
                new Step(AllZombieMoveData.Idle, AllZombieMoveData.Move, AllZombieMoveData.Idle),
                new Step(AllZombieMoveData.Move, AllZombieMoveData.MoveOnRaft, AllZombieMoveData.Idle),
                new Step(AllZombieMoveData.MoveOnRaft, AllZombieMoveData.Attack, AllZombieMoveData.Idle, AllZombieMoveData.Die),
                new Step(AllZombieMoveData.Attack, AllZombieMoveData.Attack, AllZombieMoveData.Die),
                new Step(AllZombieMoveData.Die, AllZombieMoveData.Live, AllZombieMoveData.Idle),
            };
        }
    }

    /// <summary>
    /// Live (5) appears only as a later marker in the Die step, never as the first marker of any
    /// step.
    /// </summary>
    public static class AllZombieMoveData
    {
        public const int Live = 5;
        public const int Die = 4;
        public const int Attack = 3;
        public const int Idle = 0;
        public const int Move = 1;
        public const int MoveOnRaft = 2;
    }
}
