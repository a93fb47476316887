/*
 * Controls a swimmer that arrives riding a raft named "BigRaft". Raft progress arrives through
 * OnVehicleMoved, which sends speed changes and jump instructions to that vehicle. At a randomly
 * chosen point it pauses the vehicle and, while the enemy is still at stage 0, reports that stage
 * done. After that, ActionStart runs the jump, the swim toward the raft, the attack, death and
 * pickup stages the same way as the plain swimmer.
 */
using System.Collections.Generic;
using Survival.Ai.Vehicles;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerOnRaft
{
    public class ManagerSwimmerOnRaft : BaseEnemyManager
    {
        [Inject] private VehicleDestroy _vehicleDestroy;
        [Inject] private VehiclePause _vehiclePause;
        [Inject] private VehicleManagement _vehicleManagement;

        /// <summary>
        /// Raft point at which the swimmer leaves the vehicle, chosen in stage 0.
        /// </summary>
        private int _randomPointToJump;
        
        public override void ActionStart()
        {
            if (_sequence == null) GenerateLogic();
            
            switch (_markerForSequence)
            {
                case 0:
                    // The integer form of Random.Range excludes the upper bound, so the jump point
                    // is 2, 3 or 4.
                    _randomPointToJump = Random.Range(2, 5);
                    _damageable.CreateEnemyMarker();
                    break;
                case 1:
                    _move.StartAnimation(6, OnEndAnimation);
                    _move.MoveToNearObject(4f);
                    break;
                case 2:
                    _move.StartAnimation(2, OnEndAnimation);
                    _move.MoveToNearObject(4f);
                    break;
                case 3:
                    Debug.Log("Attack is beginning");
                    _attack.StartTimerForNextAttack();
                    _move.StartAnimation(3, OnEndAnimation);
                    _attack.MeleeAttack($"{_model.AttackRange}", $"{ScoreDamage()}", $"{_model.AttackSpeed}",_model.MarkerIcon);
                    break;

                case 4:
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();
                    _move.StartAnimation("Die", OnEndAnimation);
                    break;
                case 5:
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
                case 6:
                    _move.StartAnimation("Jump", OnEndAnimation);
                    break;
            }
        }

        /// <summary>
        /// Unlike the plain swimmer, this version disables the capsule collider when the body
        /// becomes pickable, not when the death animation starts.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            CapsuleCollider col = _obj.GetComponent<CapsuleCollider>();
            if (col != null) col.enabled = false;
            _enemyDestroy.Fire(this);
        }
        /// <summary>
        /// Death reports Fail through _actionDone instead of jumping to stage 4 directly.
        /// </summary>
        protected override void OnDie()
        {
            _isDead = true;
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _enemyFabric.Destroy(_obj, true);
            _attack.Unlisten();
            _actionDone.Fire(GetUid, TypeEndAction.Fail);
            _addExpirience.Fire(GetModel.Exp);
        }

        /// <summary>
        /// Reacts only to the vehicle named "BigRaft". Each point value sends its own change. For
        /// example, with a jump point of 3, point 3 pauses the raft, and points 5, 6 and 7 still
        /// follow.
        /// </summary>
        protected override void OnVehicleMoved(string name, int point)
        {
            if (!name.Equals("BigRaft")) return;
            if (point == 1) _vehicleManagement.Fire("BigRaft",new VehiclesSpawingManager.VehicleChanges(0.25f));
            if (point == _randomPointToJump)
            {
                _vehicleManagement.Fire("BigRaft",new VehiclesSpawingManager.VehicleChanges(_obj));
                _vehiclePause.Fire("BigRaft",6);
                // Stage 0 does nothing until this fires, so the sequence only advances once the
                // raft reaches the jump point.
                if (_markerForSequence == 0) _actionDone.Fire(GetUid, TypeEndAction.Done);
            }

            if (point == 5) _vehicleManagement.Fire("BigRaft",new VehiclesSpawingManager.VehicleChanges(6f));
            if (point == 6)  _vehicleManagement.Fire("BigRaft",new VehiclesSpawingManager.VehicleChanges(100));
            if (point == 7) _vehicleDestroy.Fire("BigRaft");
        }

        private void OnEndAnimation()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }
        
        private void GenerateLogic()
        {
            _sequence = new List<Step>()
            {
                new Step(0,6),
                new Step(6,2),
                new Step(2,3, 0,4),
                new Step(1,3, 0),
                new Step(3,3, 4,1),
                new Step(4,5, 0)
            };
        }
    }
}
