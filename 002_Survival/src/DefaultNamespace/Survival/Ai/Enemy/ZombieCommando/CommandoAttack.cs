/*
 * Runs a zombie's melee attack once MeleeAttack arms it, reporting the end through EnemyActionDone
 * with the uid set by SetUid. Each Update, unless paused, it ends the attack in four cases:
 * something solid overlaps the zombie, the zombie drops below y 0, the raft deadline from
 * StartTimerForNextAttack passes, or the cooldown after a hit expires. While the hit is pending,
 * it removes constructions touching the zombie and counts them per element. It damages the player
 * once, on the first frame the player is in range. Stop sends a win event and those counts to
 * analytics. Pause and Resume freeze and restore tweens, audio and camera shake.
 */
using System;
using System.Collections.Generic;
using Construct.Controllers;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Acme.Analytics;
using Construct.Model;
using ModestTree;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommando
{
    public class CommandoAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
    {
        [Inject] private Movement _player;
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private Builder _builder;
        [Inject] private AnalyticsManager _analytics;
        [SerializeField] private AudioClip _attackSound;
        /// <summary>
        /// Seconds added to Time.time by StartTimerForNextAttack; when that deadline passes during
        /// an attack, the attack ends as done.
        /// </summary>
        [SerializeField] private float _timeToAttackRaft;
        private AudioSource _audio;
        private float _attackDistance;
        private bool _isAttack;
        private int _damageToPlayer;
        /// <summary>
        /// Seconds between hits, the reciprocal of the attacks-per-second parameter; for example
        /// "2" gives 0.5.
        /// </summary>
        private float _timeToNextPlayerAttack;
        /// <summary>
        /// Absolute Time.time after which an attack that has already hit reports done; 0 means no
        /// cooldown is pending.
        /// </summary>
        private float _countTime;
        private bool _isPause;
        /// <summary>
        /// Absolute Time.time deadline from StartTimerForNextAttack; 0 means inactive, and
        /// CheckParameters resets it to 0 for raft attacks.
        /// </summary>
        private float _timerForBeginAttack;
        /// <summary>
        /// True when MeleeAttack received more than three parameters; a miss then ends the attack
        /// at once instead of waiting for the player.
        /// </summary>
        private bool _isAttackPlayer;
        private Animator _cameraAnimator;
        private string _uid;
        /// <summary>
        /// Makes "fight.attack" go to analytics only for this component's first hit on the player.
        /// </summary>
        private bool _isAlreadyKickPlayer;
        /// <summary>
        /// Destroyed constructions counted per element name, sent with "fight.damage" when Stop
        /// runs.
        /// </summary>
        private Dictionary<string, int> _destroyedBuildings = new Dictionary<string, int>();

        /// <summary>
        /// A null array skips parsing and keeps the range, damage and cooldown from the previous
        /// call; shake starts before Update sees the attack flag.
        /// </summary>
        public void MeleeAttack(params string[] parameters)
        {
            CheckParameters(parameters);
            SetScreenAnim(true);
            _isAttack = true;
        }

        /// <summary>
        /// Expects range, damage and attacks per second in that order; a fourth entry of any value
        /// marks the attack as a raft attack.
        /// </summary>
        private void CheckParameters(string[] parameters)
        {
            if (parameters == null)
                return;
            _attackDistance = float.Parse(parameters[0]);
            _damageToPlayer = int.Parse(parameters[1]);
            _timeToNextPlayerAttack = 1f / float.Parse(parameters[2]);
            _countTime = 0f;
            _isAttackPlayer = parameters.Length > 3;
            if (_isAttackPlayer)
                _timerForBeginAttack = 0;
        }

        private void Update()
        {
            if (_isPause)
                return;
            if (_isAttack)
            {
                // A tilt outside the allowed pitch is tweened back to level over 0.7 s, keeping
                // yaw and roll.
                if (transform.eulerAngles.x < -20f || transform.eulerAngles.x > 25f)
                {
                    transform.DORotate(
                        new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z), 
                        0.7f);
                }
                // Ends the attack when a blocking collider overlaps the zombie or it has sunk
                // below y 0, and resets the cooldown.
                if (!IsCanMove() || transform.position.y < 0)
                {
                    _isAttack = false;
                    _countTime = 0;
                    _enemyActionDone.Fire(_uid,TypeEndAction.Done);
                    return;
                }

                // Raft deadline check; clearing the timer first keeps a later attack from ending
                // at once.
                if (_timerForBeginAttack != 0 && _timerForBeginAttack < Time.time)
                {
                    _timerForBeginAttack = 0;
                    _isAttack = false;
                    _enemyActionDone.Fire(_uid,TypeEndAction.Done);
                    return;
                }
                // Nonzero damage means the hit is still pending; zero means it has landed and only
                // the cooldown is left.
                if (_damageToPlayer != 0)
                {
                    KillExtraObjects();
                    if (CheckPlayerNear())
                    {
                        Debug.Log("attack = "+_damageToPlayer);
                        _damage.Fire("Zombie", _damageToPlayer);
                        if (!_isAlreadyKickPlayer)
                        {
                            _isAlreadyKickPlayer = true;
                            _analytics.Event("fight.attack");
                        }
                        _damageWithPosition.Fire("Zombie",_damageToPlayer,transform.position);
                        // Zeroing damage sends later frames into the cooldown branch; for example
                        // a hit at Time.time 10 with 2 attacks per second reports done after 10.5.
                        _damageToPlayer = 0;
                        _countTime = _timeToNextPlayerAttack + Time.time;
                        return;
                    }

                    // A raft attack whose target is out of range ends immediately; a normal attack
                    // keeps clearing constructions until the player comes near.
                    if (_isAttackPlayer)
                    {
                        Debug.Log("1");
                        _isAttack = false;
                        _countTime = 0;
                        _enemyActionDone.Fire(_uid,TypeEndAction.Done);
                    }
                }
                else
                {
                    if(_countTime != 0 && Time.time > _countTime)
                    {
                        _isAttack = false;
                        _countTime = 0;
                        _enemyActionDone.Fire(_uid,TypeEndAction.Done);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when nothing overlaps a 0.1-radius sphere, or when every overlapping
        /// collider is on layer 10 or 18 or is named "Water"; any other collider blocks.
        /// </summary>
        private bool IsCanMove()
        {
            var objectsIn = Physics.OverlapSphere(transform.position, 0.1f);
            if (objectsIn.Length == 0)
            {
                Debug.Log("пусто");
                return true;
            }
            foreach (var obj in objectsIn)
            {
                if (obj.gameObject.layer != 10 && obj.gameObject.layer != 18 && obj.gameObject.name != "Water")
                    return false;
            }
            return true;
        }
        
        /// <summary>
        /// Runs every frame while the hit is pending and removes each layer-0 construction within
        /// 0.35 units through the Builder, by its Uid.
        /// </summary>
        private void KillExtraObjects()
        {
            var objectsIn = Physics.OverlapSphere(transform.position, 0.35f);
            if (objectsIn.Length != 0)
            {
                foreach (var obj in objectsIn)
                {
                    if (obj.gameObject.layer == 0)
                    {
                        var comp = obj.GetComponent<ConstructionInstance>();
                        if (comp != null)
                        {
                            _builder.RemoveObject(comp.Uid);
                            AddToAnalytics(comp.Element);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the entry with its count plus one; for example a second "wall" turns 1 into 2.
        /// </summary>
        private void AddToAnalytics(string element)
        {
            if (_destroyedBuildings.ContainsKey(element))
            {
                var value = _destroyedBuildings.GetValueAndRemove(element) + 1;
                _destroyedBuildings.Add(element,value);
                return;
            }
            _destroyedBuildings.Add(element,1);
        }

        /// <summary>
        /// Caches the main camera's Animator on first use; if the camera has none, shake is
        /// silently skipped.
        /// </summary>
        private void SetScreenAnim(bool cond)
        {
            if (_cameraAnimator == null)
                _cameraAnimator = Camera.main.GetComponent<Animator>();
            if (_cameraAnimator != null)
            {
                _cameraAnimator.SetBool("Shaking", cond);
            }
        }

        public void StartTimerForNextAttack()
        {
            // Arms the raft deadline; it only takes effect while an attack is running in Update.
            _timerForBeginAttack = Time.time + _timeToAttackRaft;
        }
        public void SetUid(string uid)
        {
            _uid = uid;
        }
        public void StartAnimation(string uid, Action endAnimation = null)
        {
            
        }
        private bool CheckPlayerNear()
        {
            // Straight-line distance, inclusive of the range limit.
            return (transform.position - _player.transform.position).magnitude <= _attackDistance;
        }

        private void PlaySound(AudioClip clip)
        {
            if (_isPause)
                return;
            if (_audio == null)
                _audio = GetComponent<AudioSource>();
            _audio.PlayOneShot(clip);
        }
        
        public ConstructionInstance GetNearObject()
        {
            return null;
        }
        
        public void Listen()
        {
            
        }

        public void Unlisten()
        {
            
        }

        /// <summary>
        /// Sends both analytics events on each call, with the "win" result fixed.
        /// </summary>
        public void Stop()
        {
            SetScreenAnim(false);
            _isAttack = false;
            _analytics.Event("fight.end",new Dictionary<string, object>{{"result","win"}});
            _analytics.Event("fight.damage",_destroyedBuildings);
        }

        public void Pause()
        {
            // Unity's overloaded equality makes these checks true for a destroyed component, so
            // Pause is skipped after destruction.
            if(this == null || gameObject == null)
                return;
            // A second Pause is a no-op.
            if (_isPause)
                return;
            transform.DOPause();
            _isPause = true;
            SetScreenAnim(false);
            if (_audio != null)
                _audio.Pause();
        }

        public void Resume()
        {
            if (!_isPause)
                return;
            transform.DOPlay();
            _isPause = false;
            if (_audio != null)
                _audio.UnPause();
            // Shake comes back only if an attack was still running when paused.
            if (_isAttack)
            {
                SetScreenAnim(true);
            }
        }
    }
}
