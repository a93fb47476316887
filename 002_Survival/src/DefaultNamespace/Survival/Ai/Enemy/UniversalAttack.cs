/*
 * An Animator-driven attack component that enemy managers reach through IEnemyAttack. It stores
 * the enemy uid, fires named animation triggers and freezes or unfreezes the Animator on Pause and
 * Resume. After Stop, no new animations, end callbacks or sounds run. MeleeAttack is virtual and
 * empty here, and EndAnimation and PlaySound are protected helpers for derived code.
 */
using System;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Quests;
using Survival.Ai.Enemy.Interfaces;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public partial class UniversalAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
    {
        private Action _endAnimation;
        private Animator _animator;
        private AudioSource _audio;

        private string _uid;
        /// <summary>
        /// This code only ever sets _isStop to true; nothing here clears it.
        /// </summary>
        protected bool _isPause, _isStop;

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        public void Stop()
        {
            _isStop = true;
        }

        public void Pause()
        {
            // The guard makes a second Pause do nothing. Pause sets the Animator speed to 0 and
            // Resume sets it to 1, so any other speed is not kept.
            if (_isPause)
                return;

            Animator animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 0.0f;
            }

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

            _isPause = false;
        }

        public virtual void MeleeAttack(params string[] parameters)
        {
        }

        public void SetUid(string uidl)
        {
            _uid = uidl;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
            if (_isStop)
                return;
            // The callback is kept until EndAnimation runs it; a newer StartAnimation replaces it.
            _endAnimation = endAnimation;
            Animator animator = GetAnimator();
            if (animator != null)
            {
                // Here uid is an Animator trigger name, not the enemy uid stored by SetUid.
                animator.SetTrigger(uid);
            }
        }

        protected void EndAnimation()
        {
            if (_endAnimation != null && !_isStop)
                _endAnimation();
        }
        
        public void StartAnimation(int index, Action endAnimation = null)
        {
        }

        protected Animator GetAnimator()
        {
            // this != null uses Unity's destroyed-object check, so a destroyed component skips
            // GetComponent and returns whatever is cached.
            if (_animator == null && this != null && this.gameObject != null)
            {
                this._animator = GetComponent<Animator>();
            }

            return _animator;
        }
        
        protected void PlaySound(AudioClip clip)
        {
            if(_isPause || _isStop)
                return;
            
            // The AudioSource is looked up on the first sound and cached after that.
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }
            _audio.PlayOneShot(clip);
        }
    }
}
