/*
 * Moves a soldier zombie toward the player with a CharacterController, finding the player through
 * its ZombieVision triggers. Idle parses speed, attack range and the player-in-water flag, and
 * MoveTo enables chasing with a callback for reaching attack range. Each Update, unless paused,
 * stopped or attacking, it halts while both zombie and player are in water. Otherwise it updates
 * whether the player is seen, calling EndAnimation whenever that changes, and steps toward the
 * player. Once the player is closer than the attack range, it sets _isNowAttack and invokes the
 * callback. Water trigger enter and exit keep _inWater current.
 */
using UnityEngine;
using CharacterController = UnityEngine.CharacterController;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class SoldierMove : UniversalMove
    {
        [SerializeField] private ZombieVision[] _visions;
        
        private CharacterController _character;
        /// <summary>
        /// Downward pull added to the direction before normalizing, so each step also presses the
        /// controller toward the ground.
        /// </summary>
        private const float GRAVITY = 9.8f;
        private float _speed = 2f;
        private float _attackDistance;
        private Vector3 _moveDirection = Vector3.zero;
        protected float _acceleration;
        protected bool _movePlayer;
        private System.Action _startAttack;
        /// <summary>
        /// Once set on reaching range, Update stays idle until Idle or MoveTo clears it.
        /// </summary>
        protected bool _isNowAttack;
        protected bool _inWater;
        protected bool _playerInWater;

        /// <summary>
        /// Parameter order is speed, attack range, player-in-water as "True" or "False"; chasing
        /// and attacking are both reset.
        /// </summary>
        public override void Idle(params string[] parameters)
        {
            if (_isStop)
                return;
            Start();
            _speed = float.Parse(parameters[0]);
            _attackDistance = float.Parse(parameters[1]);
            _playerInWater = bool.Parse(parameters[2]);
            _movePlayer = false;
            _isNowAttack = false;
        }

        /// <summary>
        /// The acceleration multiplies speed in every movement step; the callback fires once the
        /// player comes within attack range.
        /// </summary>
        public override void MoveTo(float acceleration, System.Action startAttack = null)
        {
            if(_isStop)
                return;
            _movePlayer = true;
            _startAttack = startAttack;
            _acceleration = acceleration;
            _isNowAttack = false;
        }

        protected virtual void Update()
        {
            if(_isPause || _isNowAttack || _isStop)
                return;
            if (CheckInWaterStop())
                return;
            
            CheckPlayerDisappeared();
            
            if(!_movePlayer)
                return;
            
            MoveTo(_moveDirection);
            CheckPlayerNearForAttack();
        }

        protected bool CheckInWaterStop()
        {
            // Both in water: an ongoing chase ends once with EndAnimation, and Update does nothing
            // more while this holds.
            if (_inWater && _playerInWater)
            {
                if (_movePlayer)
                {
                    _movePlayer = false;
                    EndAnimation();
                }
                return true;
            }
            return false;
        }

        private void CheckPlayerNearForAttack()
        {
            // Strict comparison: a player exactly at the attack range does not trigger the attack.
            var distance = (_moveDirection - transform.position).magnitude;
            if ( distance < _attackDistance)
            {
                _isNowAttack = true;
                _startAttack?.Invoke();
            }
        }

        /// <summary>
        /// Overwrites _movePlayer with visibility each frame, so seeing the player starts a chase
        /// even without MoveTo, and losing the player stops it.
        /// </summary>
        private void CheckPlayerDisappeared()
        {
            var find = CheckForPlayer(out _moveDirection);
            if(!_movePlayer && find)
            {
                EndAnimation();
                Debug.Log("стоим. появился игрок");
            }
            if (_movePlayer && !find)
            {
                EndAnimation();
                Debug.Log("движемся. пропал игрок");
            }

            _movePlayer = find;
        }
        
        /// <summary>
        /// For a target 3 units ahead on level ground, (3, 0, 0) plus (0, -9.8, 0) normalizes to
        /// about (0.29, -0.96, 0), so at speed 2 the zombie covers about 0.59 horizontally per
        /// second; closer targets give slower steps.
        /// </summary>
        protected void MoveTo(Vector3 moveDirection)
        {
            var targetPosition = moveDirection - transform.position;
            targetPosition = (targetPosition + Vector3.down * GRAVITY).normalized * _speed;
            transform.LookAt(new Vector3(moveDirection.x, transform.position.y, moveDirection.z));
            // An unset multiplier is treated as 1 so Idle-only setups still move.
            if (_acceleration == 0)
                _acceleration = 1;
            _character.Move(targetPosition * Time.deltaTime *_acceleration);
        }

        /// <summary>
        /// Returns the first vision, in array order, that sees the player.
        /// </summary>
        private bool CheckForPlayer(out Vector3 position)
        {
            for (var i = 0; i < _visions.Length; i++)
            {
                if (_visions[i].PlayerPos.IsPlayerFound)
                {
                    position = _visions[i].PlayerPos.Coords;
                    return true;
                }
            }

            position = Vector3.negativeInfinity;
            return false;
        }
        
        /// <summary>
        /// Lazy setup of the CharacterController, run by Unity and again from Idle.
        /// </summary>
        private void Start()
        {
            if(_character == null)
                _character = GetComponent<CharacterController>();
        }

        private void OnTriggerEnter(Collider other)
        {
            // Depends on the water volume being tagged "Water".
            if(other.tag == "Water")
                _inWater = true;
        }
        private void OnTriggerExit(Collider other)
        {
            if(other.tag == "Water")
                _inWater = false;
        }
    }
}
