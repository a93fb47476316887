/*
 * Runs a commando zombie that reaches and boards a raft, choosing its behaviour in ActionStart
 * from _markerForSequence. The steps are idle, swimming toward a near object, jumping, climbing,
 * moving, attacking, dying and drowning. Finished animations report back through _actionDone with
 * the enemy's uid. GenerateLogic fills _sequence with Step entries keyed by these marker numbers.
 * OnVehicleMoved reacts to the "BigRaft" vehicle reaching numbered points by firing
 * VehicleManagement, VehiclePause and VehicleDestroy signals. Death goes through OnDie, which
 * forces marker 4 and reruns ActionStart.
 */
using System.Collections.Generic;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier;
using Survival.Ai.Enemy.Interfaces;
using static Survival.Ai.Vehicles.VehiclesSpawingManager;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommandoOnRaft
{
    public class ManagerCommandoOnRaft : BaseEnemyManager
    {
        [Inject] private global::Survival.Signals.VehicleDestroy _vehicleDestroy;
        [Inject] private global::Survival.Signals.VehiclePause _vehiclePause;
        [Inject] private global::Survival.Signals.VehicleManagement _vehicleManagement;
        /// <summary>
        /// Raft point, from 2 to 4 because the integer upper bound is exclusive, at which the raft
        /// is handed this zombie's object and paused; rerolled each time marker 0 starts.
        /// </summary>
        private int _randomPointToJump;
        public override void ActionStart()
        {
            // The sequence is built lazily on the first ActionStart.
            if (_sequence == null)
                GenerateLogic();

            // With hp at or below zero, any marker other than 4 (dying) or 5 (drowned) becomes 4,
            // so a dead zombie cannot resume another step.
            if (_markerForSequence != 4 && _markerForSequence != 5 && _currentHp <= 0)
                _markerForSequence = 4; //die
            switch (_markerForSequence)
            {
                case 0:
                    _randomPointToJump = Random.Range(2, 5);
                    _damageable.CreateEnemyMarker(false);
                    _move.Idle(_model.MovementSpeed.ToString(),_model.AttackRange.ToString());
                    break;
                case 1:
                    _move.StartAnimation("Swim");
                    _move.MoveToNearObject(4f,null);
                    break;
                case 2:
                    _move.StartAnimation("Jump",OnEndAnimation);
                    break;
                // Stops movement and attack, clears any numbered animation, then plays "Die"; its
                // end reports done.
                case 4:
                    _damageable.DestroyEnemyMarker();
                    _move.Stop();
                    _attack.Stop();
                    _move.StartAnimation(-1);
                    _move.StartAnimation("Die",OnEndAnimation);
                    break;
                // Leaves the body floating as a pickable drop, with a pickup marker, and stops
                // movement.
                case 5:
                    _damageable.DrownShallowly();
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
                case 6:
                    _move.StartAnimation("Climb");
                    break;
                case 7:
                    _move.StartAnimation("Move",OnEndAnimation);
                    _move.MoveTo(1,null);
                    break;
                case 8:
                    _move.StartAnimation(3,OnEndAnimation);
                    // Arguments are range, damage and speed, matching CommandoAttack's parse
                    // order; the soldier managers pass speed before damage instead.
                    _attack.MeleeAttack(_model.AttackRange.ToString(),ScoreDamage().ToString(),_model.AttackSpeed.ToString(), "end"); //эта дичь необходима, чтобы отличать аттаку на плоту
                    break;
            }
        }

        /// <summary>
        /// Turns the body into a pickup: enables the drop container, moves the object to the
        /// "DropContainer" layer, disables its capsule collider if present, and announces the enemy
        /// as destroyed.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            var collider = _obj.GetComponent<CapsuleCollider>();
            if (collider != null)
                collider.enabled = false;
            _enemyDestroy.Fire(this);
        }
        
        /// <summary>
        /// Hides the health bar for good, hands the body to the fabric, stops attack listening,
        /// grants experience, then runs the die step.
        /// </summary>
        protected override void OnDie()
        {
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _enemyFabric.Destroy(_obj, true);
            _attack.Unlisten();
            _addExpirience.Fire(GetModel.Exp);
            _markerForSequence = 4;
            ActionStart();
        }
        
        public override void DoDamage(float damage)
        {
            base.DoDamage(damage);
            Debug.Log("dodamage");
            // The hit animation plays only while hp stays above zero, so it never overrides the
            // die animation.
            if (_currentHp > 0)
            {
                _move.StartAnimation("GetDamage", null);
            }
        }
        /// <summary>
        /// Ignores every vehicle but "BigRaft"; the point checks are independent, and since the
        /// jump point is 2 to 4, it never coincides with points 1, 5, 6 or 7.
        /// </summary>
        protected override void OnVehicleMoved(string name,int point)
        {
            if (!name.Equals("BigRaft"))
                return;
            
            if (point == 1)
            {
                _vehicleManagement.Fire("BigRaft",new VehicleChanges(0.25f));
            }
            
            if (point == _randomPointToJump)
            {
                _vehicleManagement.Fire("BigRaft",new VehicleChanges(_obj));
                _vehiclePause.Fire("BigRaft",6f);
                // Reports the idle step done only if the zombie is still idling when the raft
                // reaches the jump point.
                if(_markerForSequence == 0) //Вдруг мы где-то недалеко нападаем следом
                    _actionDone.Fire(GetUid,TypeEndAction.Done);
            }

            if (point == 5)
            {
                _vehicleManagement.Fire("BigRaft",new VehicleChanges(6f));
            }

            if (point == 6)
            {
                _vehicleManagement.Fire("BigRaft",new VehicleChanges(100f));
            }
            if (point == 7)
            {
                // Point 7 destroys the raft.
                _vehicleDestroy.Fire("BigRaft");
            }
        }

        private void OnEndAnimation()
        {
            _actionDone.Fire(GetUid,TypeEndAction.Done);
        }
        
        /// <summary>
        /// Each Step starts with the marker number it describes; the remaining numbers are passed
        /// through to the base class as written.
        /// </summary>
        private void GenerateLogic()
        {
            _sequence = new List<Step>
            {
                new Step(0,2,1,1), //прыжок на плот
                new Step(2,1,1,1),//по времени
                new Step(1,6,1,1), // залез на плот
                new Step(3,3,4,6), //attack и пофиг
                new Step(4,5,4,4), //die в воду
                new Step(6,7,1,1), //после залезания на плот
                new Step(7,8,1,1), //move
                new Step(8,7,1,1), //attack
            };
        }
    }
}
