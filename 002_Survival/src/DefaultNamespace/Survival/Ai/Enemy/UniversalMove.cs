using System;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public partial class UniversalMove : MonoBehaviour, IEnemyMove
    {
        protected Action _endAnimation;
        private Animator _animator;
        private string _uid;
        protected bool _isPause, _isStop;
        private Tween _clipEnd, _walk;

        /// <summary>
        /// One-way, as in UniversalAttack; suppresses later animations and end callbacks.
        /// </summary>
        public void Stop()
        {
            _isStop = true;
        }

        /// <summary>
        /// Idempotent; freezes the Animator by setting speed to 0.
        /// </summary>
        public void Pause()
        {
            if (_isPause)
                return;

            Animator animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 0.0f;
            }

            // The clip's end and the walk wait with the Animator.
            _clipEnd?.Pause();
            _walk?.Pause();
            _isPause = true;
        }

        public void Resume()
        {
            if (!_isPause)
                return;

            Animator animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 1.0f;
            }

            _clipEnd?.Play();
            _walk?.Play();
            _isPause = false;
        }

        public virtual void Idle(params string[] parameters)
        {
        }

        public virtual void Move(Vector3 point, float time)
        {
        }

        /// <summary>
        /// Base version finds nothing, so callers must handle a null target.
        /// </summary>
        public virtual GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            return null;
        }

        public void SetUid(string uid)
        {
            this._uid = uid;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
            if (_isStop)
                return;
            _endAnimation = endAnimation;
            Animator animator = GetAnimator();
            // Checks again for a destroyed object, since the movement may outlive its GameObject.
            if (this != null && this.gameObject != null && animator != null)
            {
                animator.SetTrigger(uid);
            }
        }

        protected void EndAnimation()
        {
            if (_endAnimation != null && !_isStop)
                _endAnimation();
        }

        /// <summary>
        /// Plays the clip of this index (the Animator's "Action"); when its time has passed, the
        /// caller's end runs, or without one the enemy's step is done (a death goes on to its
        /// corpse). It plays even after Stop, as a death comes after it.
        /// </summary>
        public void StartAnimation(int index, Action endAnimation = null)
        {
            _endAnimation = endAnimation;
            Animator animator = GetAnimator();
            if (this == null || this.gameObject == null || animator == null)
                return;
            animator.SetInteger("Action", index);
            // The clip before it ends here, so its end no longer comes; a death stops the walk.
            _clipEnd?.Kill();
            if (index == 4)
                _walk?.Kill();
            _clipEnd = DOVirtual.DelayedCall(animator.GetCurrentAnimatorStateInfo(0).length, () =>
            {
                if (this == null)
                    return;
                if (endAnimation != null)
                    endAnimation();
                else
                    _actionDone.Fire(_uid, TypeEndAction.Done);
            });
            if (_isPause)
                _clipEnd.Pause();
        }

        protected Animator GetAnimator()
        {
            if (this._animator == null && this != null && this.gameObject != null)
            {
                this._animator = GetComponent<Animator>();
            }

            return _animator;
        }
    }
}
