using System;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.EnemyShark
{
    /// <summary>
    /// Shark bites: a raft piece for BITE_RAFT_TIME seconds (then Done, and the piece is torn
    /// off), or the player once per 1 / AttackSpeed seconds (then Done, back to the chase).
    /// StartTimerForNextAttack comes when the wait between raft attacks is over: Done sends the
    /// shark off.
    /// </summary>
    public class SharkAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
    {
        private const float BITE_RAFT_TIME = 10f;

        [Inject] private EnemyActionDone _actionDone;
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;

        [SerializeField] private AudioClip _biteSound;

        private string _uid;
        /// <summary>
        /// Seconds left of the bite going on; 0 when none.
        /// </summary>
        private float _biteLeft;
        private bool _isPause;

        /// <summary>
        /// The shark has no signals of its own to follow.
        /// </summary>
        public void Listen()
        {
        }

        public void Unlisten()
        {
            Stop();
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        /// <summary>
        /// ("normal") bites the raft; ("player", damage, attack speed) bites the player.
        /// </summary>
        public void MeleeAttack(params string[] parameters)
        {
            StartAnimation("Attack");
            if (parameters.Length < 3 || parameters[0] != "player")
            {
                _biteLeft = BITE_RAFT_TIME;
                return;
            }

            var damage = int.Parse(parameters[1]);
            var speed = float.Parse(parameters[2]);
            _damage.Fire("Shark", damage);
            _damageWithPosition.Fire("Shark", damage, transform.position);
            var audio = GetComponent<AudioSource>();
            if (audio != null && _biteSound != null)
                audio.PlayOneShot(_biteSound);
            _biteLeft = speed > 0f ? 1f / speed : 1f;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
            var animator = GetComponent<Animator>();
            if (animator != null)
                animator.SetTrigger(uid);
        }

        public void StartTimerForNextAttack()
        {
            _actionDone.Fire(_uid, TypeEndAction.Done);
        }

        /// <summary>
        /// Ends the bite going on; a later MeleeAttack starts a new one.
        /// </summary>
        public void Stop()
        {
            _biteLeft = 0f;
        }

        public void Pause()
        {
            _isPause = true;
        }

        public void Resume()
        {
            _isPause = false;
        }

        private void Update()
        {
            if (_isPause || _biteLeft <= 0f)
                return;
            _biteLeft -= Time.deltaTime;
            if (_biteLeft <= 0f)
            {
                _biteLeft = 0f;
                _actionDone.Fire(_uid, TypeEndAction.Done);
            }
        }
    }
}
