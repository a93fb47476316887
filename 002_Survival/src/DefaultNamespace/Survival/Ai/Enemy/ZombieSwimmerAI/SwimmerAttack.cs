/*
 * Runs a swimmer's attack once the swimmer has reached the raft. MeleeAttack reads range, damage
 * and rate, starts the camera shake and sets _isAttack. While that flag is set, Update does three
 * things: it tears down one raft construction each time the destroy timer expires, hits the player
 * once if they are in range, and reports the action done after the cooldown. Each teardown stops
 * the shake, sinks the swimmer slightly and fires AddAction. Stop ends the fight and sends the
 * destroyed-building counts to analytics. Pause and Resume freeze and restore the tweens, the
 * audio and the shake.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Construct;
using Construct.Controllers;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Setting.Models;
using DG.Tweening;
using ModestTree;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Vehicles;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI
{
    public class SwimmerAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
    {
        [Inject] private Movement _player;
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private Builder _builder;
        [Inject] private AnalyticsManager _analytics;
        [Inject] private GameSettings _settings;
        
        [SerializeField] private AudioClip _attackSound;
        [SerializeField] private AudioClip _destroyRaft;
        [SerializeField] private float _timeToDestroyRaft;

        private AudioSource _audio;

        private float _attackDistance;
        private bool _isAttack;

        private int _damageToPlayer;

        /// <summary>
        /// Seconds between player hits, set as 1 / attack speed; for example, an attack speed of 2
        /// gives 0.5 s.
        /// </summary>
        private float _timeToNextPlayerAttack;
        private float _countTime;
        private float _vibrateTime;
        
        private bool _isPause;
        /// <summary>
        /// Absolute Time.time at which the next raft piece is removed; 0 means the timer is off.
        /// </summary>
        private float _timerForNextDestroy;
        
        private Animator _cameraAnimator;
        private string _uid;
        /// <summary>
        /// Counts removed constructions per element name. The whole dictionary is sent as the
        /// fight.damage event in Stop.
        /// </summary>
        private Dictionary<string, int> _destroyedBuildings = new Dictionary<string, int>();
        /// <summary>
        /// Makes sure fight.attack is reported only on the first hit against the player.
        /// </summary>
        private bool _isAlreadyKickPlayer;

        /// <summary>
        /// parameters[3] (the marker icon passed by the managers) is not read here.
        /// </summary>
        public void MeleeAttack(params string[] parameters)
        {
            CheckParameters(parameters);
            SetScreenAnim(true);
            _isAttack = true;
            
        }

        private void CheckParameters(string[] parameters)
        {
            if (parameters == null) return;
            // Parsing has no fallback: a missing or malformed entry throws before _isAttack is
            // set.
            _attackDistance = float.Parse(parameters[0]);
            _damageToPlayer = int.Parse(parameters[1]);
            _timeToNextPlayerAttack = 1 / float.Parse(parameters[2]);
            _countTime = 0;
        }

        private void Update()
        {
            if (_isPause) return;
            
            if (_isAttack)
            {
                // The test against 0 keeps the raft teardown idle until StartTimerForNextAttack
                // has run, and again after Stop.
                if (_timerForNextDestroy != 0f && _timerForNextDestroy < Time.time)
                {
                    DestroyRaft();
                }

                // A nonzero damage value means the hit on the player is still pending. It is
                // zeroed after one hit, so each MeleeAttack call damages the player at most once.
                if (_damageToPlayer != 0)
                {
                    // Runs every frame while the hit is pending, removing any Default-layer
                    // construction within 0.35 units of the swimmer.
                    KillExtraObjects();
                    
                    if (CheckPlayerNear())
                    {
                        Debug.Log($"attack = {_damageToPlayer}");
                        _damage.Fire("Zombie", _damageToPlayer);
                        _damageWithPosition.Fire("Zombie", _damageToPlayer, transform.position);
                        _damageToPlayer = 0;
                        // Starts the cooldown. With a cooldown of 0.5 s and a hit at t = 10, the
                        // branch below reports Done once Time.time passes 10.5.
                        _countTime = _timeToNextPlayerAttack + Time.time;
                        if (!_isAlreadyKickPlayer)
                        {
                            _isAlreadyKickPlayer = true;
                            _analytics.Event("fight.attack");
                        }
                    }
                }
                else if(_countTime != 0 && Time.time > _countTime)
                {
                    _isAttack = false;
                    _countTime = 0;
                    _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                }
            }
        }

        private void DestroyRaft()
        {
            Debug.Log("Destroy raft");
            // Restarting the timer first keeps teardowns repeating every _timeToDestroyRaft
            // seconds for as long as the attack lasts, even when nothing is found nearby.
            StartTimerForNextAttack();
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, .8f);
            Debug.Log("hitcoll="+hitColliders.Length);
            if (hitColliders.Length != 0)
            {
                // Only colliders at exactly y = 0 are considered, nearest first. The break below
                // removes at most one construction per teardown.
                foreach (Collider hitCol in hitColliders.ToList().FindAll((f)=> f.transform.position.y == 0).OrderBy((f)=> Vector3.Distance(f.transform.position,transform.position)))
                {
                    ConstructionInstance instance = hitCol.GetComponent<ConstructionInstance>();
                    if (instance != null)
                    {
                        Debug.Log("remove "+instance.Uid);
                        PlaySound(_destroyRaft);
                        _builder.RemoveObject(instance.Uid);
                        AddToAnalytics(instance.Element);
                        SetScreenAnim(false);
                        // Sinks the swimmer 0.33 units over 0.2 s. The AddAction signal waits
                        // until that tween completes, and Pause delays it because DOPause halts
                        // the tween.
                        transform.DOMoveY(transform.position.y - 0.33f, 0.2f)
                            .OnComplete(Wait2);
                        break;
                    }
                }
            }
        }

        private void AddToAnalytics(string element)
        {
            // GetValueAndRemove takes the old count out so it can be re-added incremented; for
            // example, 2 becomes 3, and an unseen element starts at 1.
            if(_destroyedBuildings.ContainsKey(element))
            {
                int temp = _destroyedBuildings.GetValueAndRemove(element);
                _destroyedBuildings.Add(element, ++temp);
            }
            else _destroyedBuildings.Add(element, 1);
        }

        private void Wait2()
        {
            _enemyActionDone.Fire(_uid,TypeEndAction.AddAction);
        }
        
        /// <summary>
        /// Only objects on layer 0, Unity's Default layer, that carry a ConstructionInstance are
        /// removed.
        /// </summary>
        private void KillExtraObjects()
        {
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, .35f);
            if (hitColliders.Length != 0)
            {
                foreach (Collider trigger in hitColliders)
                {
                    if(trigger.gameObject.layer == 0)
                    {
                        ConstructionInstance _instance = trigger.GetComponent<ConstructionInstance>();
                        if (_instance != null)
                        {
                            _builder.RemoveObject(_instance.Uid);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// The camera Animator is looked up once and cached. If the main camera has none, only the
        /// vibrate time changes.
        /// </summary>
        private void SetScreenAnim(bool cond)
        {
            if (_cameraAnimator == null)
            {
                _cameraAnimator = Camera.main.GetComponent<Animator>();
            }

            if (_cameraAnimator != null)
            {
                _cameraAnimator.SetBool("Shaking",cond);
            }

            // _vibrateTime is set to now when shaking starts and 0 when it stops, which arms or
            // disarms Vibration.
            _vibrateTime = !cond ? 0 : Time.time;
        }

        /// <summary>
        /// Once the armed time has passed, this vibrates only if the player is within 250 units of
        /// the world origin. It then re-arms 4 seconds later. Beyond 250 units it turns the camera
        /// shake off instead.
        /// </summary>
        private void Vibration()
        {
            if (_vibrateTime != 0 && _vibrateTime < Time.time)
            {
                if (_settings != null)
                {
                    if (_player.Position.magnitude < 250f)
                    {
                        _settings.HandleVibration();
                    }
                }
                _vibrateTime = Time.time + 4;

                if (_player.Position.magnitude > 250f)
                {
                    if (_cameraAnimator == null)
                    {
                        _cameraAnimator = Camera.main.GetComponent<Animator>();
                    }

                    if (_cameraAnimator != null)
                    {
                        _cameraAnimator.SetBool("Shaking",false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Sets an absolute deadline. With _timeToDestroyRaft = 3 and a call at t = 20, the first
        /// teardown happens just after t = 23.
        /// </summary>
        public void StartTimerForNextAttack()
        {
            Debug.Log("set_timer");
            _timerForNextDestroy = Time.time + _timeToDestroyRaft;
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        /// <summary>
        /// The swimmer's animations are played by its SwimmerMove, as with CommandoAttack.
        /// </summary>
        public void StartAnimation(string uid, System.Action endAnimation = null)
        {
        }
        
        private bool CheckPlayerNear()
        {
            // The test is inclusive: a player exactly at _attackDistance counts as near.
            return (transform.position - _player.Position).magnitude <= _attackDistance;
        }

        private void PlaySound(AudioClip clip)
        {
            if (_isPause) return;
            
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }
            
            _audio.PlayOneShot(clip);
        }

        public void Listen()
        {
            
        }
        
        public void Unlisten()
        {
        }
        private Animator _animator;
        /// <summary>
        /// Leaves an Animator at speed 0 untouched, so a paused animation is not restarted through
        /// this method.
        /// </summary>
        private void SetAnimationSpeed(float speed)
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            
            if (_animator != null && _animator.speed != 0)
            {
                _animator.speed = speed;
            }
        }

        /// <summary>
        /// Reports the fight as a win and sends the accumulated destroyed-building counts.
        /// </summary>
        public void Stop()
        {
            SetScreenAnim(false);
            _timerForNextDestroy = 0;
            _isAttack = false;
            _analytics.Event("fight.end",new Dictionary<string, object>(){{"result","win"}});
            _analytics.Event("fight.damage",_destroyedBuildings);
        }

        public void Pause()
        {
            // Repeated calls do nothing, so tweens and audio are paused only once.
            if (_isPause) return;
            
            transform.DOPause();
            _isPause = true;
            SetScreenAnim(false);
            
            if (_audio != null)
            {
                _audio.Pause();
            }
        }

        public void Resume()
        {
            if (!_isPause) return;
            
            transform.DOPlay();
            _isPause = false;
            
            if (_audio != null)
            {
                _audio.UnPause();
            }
            
            // The camera shake comes back only if an attack was in progress when the game paused.
            if (_isAttack)
            {
                SetScreenAnim(true);
            }
        }

        /// <summary>
        /// Plays the attack sound, unless the swimmer is paused.
        /// </summary>
        public void Shot()
        {
            PlaySound(_attackSound);
        }

    }
}
