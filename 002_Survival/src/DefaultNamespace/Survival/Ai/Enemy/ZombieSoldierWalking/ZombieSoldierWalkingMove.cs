/*
 * Adds wandering to SoldierMove. MoveToNearObject picks a random "DropContainer" collider within
 * 25 units. Update walks the zombie there and back to its start, calling the end callback on
 * return or after 20 real-time seconds. A chase or an attack cancels the walk without calling the
 * callback. The method returns null in every case.
 */
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier;
using Survival.Ai.Enemy.Interfaces;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldierWalking
{
    public class ZombieSoldierWalkingMove : SoldierMove
    {
        private bool _isWalking;
        private Vector3 _walkingDestination;
        private Vector3 _walkingStart;
        private System.Action _endWalking;
        private float _walkingTime;
        public override GameObject MoveToNearObject(float acceleration, System.Action endMove)
        {
            // Refuses while chasing, already walking or in water; the callback is then never
            // stored and never called.
            if (_movePlayer || _isWalking || _inWater)
                return null;
            var objs = Physics.OverlapSphere(transform.position,25f,LayerMask.GetMask("DropContainer"));
            if(objs == null || objs.Length == 0)
                return null;
            var randomIndex = Random.Range(0, objs.Length);
            _walkingStart = transform.position;
            _walkingDestination = objs[randomIndex].transform.position;
            _endWalking = endMove;
            // Real time since startup, so the 20-second limit is unaffected by time scale.
            _walkingTime = Time.realtimeSinceStartup + 20f;
            _acceleration = acceleration;
            _isWalking = true;
            return null;
        }
        protected override void Update()
        {
            // Reaching attack range cancels the walk without invoking its callback.
            if (_isNowAttack)
                _isWalking = false;
            base.Update();
            // Same early-exit conditions as the base Update, so walking pauses in the same cases
            // as chasing.
            if(_isPause || _isNowAttack || _isStop || (_inWater && _playerInWater))
                return;
            if (_movePlayer)
            {
                _isWalking = false;
                return;
            }
            if(!_isWalking)
                return;
            MoveTo(_walkingDestination);
            if (Time.realtimeSinceStartup > _walkingTime)
            {
                _isWalking = false;
                _endWalking();
                return;
            }
            var distance = (transform.position - _walkingDestination).magnitude;
            // Arrival within 1.75 units, or drifting more than 100 away, turns the walk back to
            // the start; reaching the start ends it and calls the callback.
            if (distance < 1.75f || distance > 100)
            {
                if (_walkingDestination == _walkingStart)
                {
                    _isWalking = false;
                    _endWalking();
                    return;
                }
                _walkingDestination = _walkingStart;
            }
        }
    }
}
