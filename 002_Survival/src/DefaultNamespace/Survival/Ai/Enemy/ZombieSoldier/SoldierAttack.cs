/*
 * Runs the soldier's melee attack. MeleeAttack parses range, attacks per second and damage and
 * pins the zombie's current position. Update then turns toward the player and fires Damage and
 * DamageWithPosition at fixed intervals. It keeps doing so only while a ZombieVision trigger sees
 * the player within range plus 0.15. Once the player is lost or out of range, the attack flag
 * clears and EndAnimation is called.
 */
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class SoldierAttack : UniversalAttack
    {
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;
        [SerializeField] private ZombieVision[] _visions;
        
        [SerializeField] private AudioClip _attackSound;
        
        
        private CharacterController _character;
        private bool _isNowAttack;
        private float _attackDistance;
        private float _attackTimeDelay;
        private int _attackDamage;
        
        private Vector3 _moveDirection = Vector3.zero;
        private float _timeForNextAttack;
        /// <summary>
        /// Position at attack start; LookAtPlayer puts the zombie back here each frame so it turns
        /// in place.
        /// </summary>
        private Vector3 _startPositionZombie;

        /// <summary>
        /// Parameter order is range, attacks per second, damage; damage is floored, for example
        /// "12.7" gives 12, and the first hit lands one full delay after the call.
        /// </summary>
        public override void MeleeAttack(params string[] parameters)
        {
            if(_isStop)
                return;
            Start();
            _startPositionZombie = transform.position;
            _attackDistance = float.Parse(parameters[0]);
            _attackTimeDelay = 1f / float.Parse(parameters[1]);
            _attackDamage = (int) Mathf.Floor(float.Parse(parameters[2]));
            _isNowAttack = true;
            _timeForNextAttack = Time.time + _attackTimeDelay;
        }

        private void Update()
        {
            if(_isPause || !_isNowAttack || _isStop)
                return;
            var isFind = CheckForPlayer(out _moveDirection);
            if (isFind)
            {
                LookAtPlayer();
            }
            // When no vision sees the player the target is negative infinity, but the isFind check
            // below ends the attack before that distance is used.
            var distance = (_moveDirection - transform.position).magnitude;
            
            // The 0.15 margin keeps a player standing at exactly the chase-stop distance from
            // ending the attack.
            if (!isFind || ((distance > _attackDistance + 0.15f) & isFind) )
            {
                Debug.Log("end attack");
                _isNowAttack = false;
                EndAnimation();
                return;
            }
            // With 2 attacks per second the delay is 0.5, so hits land every 0.5 s after the
            // first.
            if (Time.time > _timeForNextAttack)
            {
                _damage.Fire("Spider", _attackDamage);
                _damageWithPosition.Fire("Spider",_attackDamage,transform.position);
                PlaySound(_attackSound);
                _timeForNextAttack = Time.time + _attackTimeDelay;
            }
        }

        private void LookAtPlayer()
        {
            transform.LookAt(new Vector3(_moveDirection.x, transform.position.y, _moveDirection.z));
            transform.position = _startPositionZombie;
        }
        
        /// <summary>
        /// Returns the first vision, in array order, that currently sees the player, with that
        /// player's last position.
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
        /// Lazy setup of the CharacterController, called by Unity and again from MeleeAttack.
        /// </summary>
        private void Start()
        {
            if(_character == null)
                _character = GetComponent<CharacterController>();
        }
    }
}
