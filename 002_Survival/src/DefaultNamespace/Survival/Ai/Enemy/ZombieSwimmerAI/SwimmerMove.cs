/*
 * Moves a swimmer through the water toward the nearest raft construction. MoveToNearObject picks a
 * target point and lifts the swimmer with a short tween. Swim then enables per-frame chasing in
 * Update through RaftAttack. RaftAttack steers around crowding enemies and fires
 * TypeEndAction.Done when the swimmer reaches the raft layer or its target. Animation stages are
 * driven through the Animator's "Action" integer and triggers. The callback stored by
 * StartAnimation is run by EndJump.
 */
using System;
using System.Linq;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI
{
    public class SwimmerMove : MonoBehaviour, IEnemyMove, IEnemyAct
    {
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private PlayerLookAt _lookAt;
        [Inject] private BuilderHelper _builderHelper;

        [SerializeField] private float _speed;
        [SerializeField] private LayerMask _layerForAttack;
        [SerializeField] private float _distanceForDetectRaft;
        [SerializeField] private AudioClip _swimSound;
        [SerializeField] private AudioClip _jumpSound;

        private Animator _animator;
        private AudioSource _audio;

        /// <summary>
        /// Stores the last animation stage requested; the shown code only writes it.
        /// </summary>
        private int _actionIndex;
        
        private Action _endAnimation;
        private Vector3 _target;
        /// <summary>
        /// A speed multiplier supplied by the manager (4 in the shown callers).
        /// </summary>
        private float _acceleration;
        
        /// <summary>
        /// Set by Swim and cleared by OnEndMove. It gates RaftAttack and OnTriggerEnter.
        /// </summary>
        private bool _moveToPlayer;

        private string _uid;
        private bool _isPause;

        public void Idle(params string[] parameters)
        {
            
        }

        public void Move(Vector3 point, float time)
        {
            Debug.Log("move zombie");
            GetAnimator().SetInteger("Action", 1);
        }

        public void StartAnimation(int index, Action endAnimation)
        {
            _actionIndex = index;
            _endAnimation = endAnimation;
            GetAnimator().SetInteger("Action",index);
            if (index == 2)
            {
                // The random offset is added to _speed rather than a base value, so every call
                // with index 2 shifts the speed by up to 0.08 more.
                _speed += UnityEngine.Random.Range(-0.08f, 0.08f);
                PlaySoundLoop(_swimSound);
            }

            // Index 4 also slides the swimmer 0.5 units toward -x over 0.5 s.
            if (index == 4)
            {
                transform.DOMoveX(transform.position.x - .5f,.5f);
            }
        }
        public void StartAnimation(string uid,Action endAnimation = null)
        {
            _endAnimation = endAnimation;
            GetAnimator().SetTrigger(uid);
        }

        /// <summary>
        /// The endMove parameter is not used. Completion is reported through _enemyActionDone.
        /// </summary>
        public GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            _acceleration = acceleration;
            // Lowering a negative-infinity result by 0.2 leaves x at negative infinity, so the
            // check below still detects "nothing found".
            _target = GetNearObject()+Vector3.down*0.2f;
            if (float.IsNegativeInfinity(_target.x))
            {
               // With no target, AddAction is fired instead of Done, and the swimmer does not
               // move.
               _enemyActionDone.Fire(_uid,TypeEndAction.AddAction);
            }
            else
            {
                // Rises 0.4 units over 0.25 s before swimming starts. Chasing begins only when
                // this tween completes.
                transform.DOMove(transform.position + Vector3.up * .4f, .25f).OnComplete(Swim);
            }
            return null;
        }

        public void MoveTo(float acceleration, Action startAttack = null)
        {
            
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void Listen()
        {
        }
        public void Unlisten()
        {
        }

        public void Stop()
        {
        }

        public void Pause()
        {
            Debug.Log("PAUSE");
            if (_isPause) return;
            Animator anim = GetAnimator();
            // Only the Animator and the audio are frozen. Chasing stops because Update returns
            // early while _isPause is set.
            if (anim != null) anim.speed = 0;
            _isPause = true;

            if (_audio != null)
            {
                _audio.Pause();
            }
            
        }
        
        private Animator GetAnimator()
        {
            // The this != null test uses Unity's destroyed-object check, so a destroyed swimmer
            // returns the cached Animator (possibly null) instead of throwing.
            if (this != null && gameObject != null && _animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }

        public void Resume()
        {
            Debug.Log("RESUME");
            if (!_isPause) return;
            
            Animator anim = GetAnimator();
            if (anim != null) anim.speed = 1;
            _isPause = false;

            if (_audio != null)
            {
                _audio.UnPause();
            }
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
        
        /// <summary>
        /// Replaces the AudioSource clip and loops it until StopSoundLoop is called.
        /// </summary>
        private void PlaySoundLoop(AudioClip clip)
        {
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }
            _audio.clip=clip;
            _audio.loop = true;
            _audio.Play();
        }
        
        private void StopSoundLoop()
        {
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }
            _audio.loop = false;
            _audio.Stop();
        }

        private void Swim()
        {
            _moveToPlayer = true;
        }

        /// <summary>
        /// True while the swimmer follows a sideways detour instead of heading for the raft.
        /// </summary>
        private bool _tempSwim;

        /// <summary>
        /// Time.time of the next crowding check, which limits the check to once per second.
        /// </summary>
        private float _onePerSecond;
        private void Update()
        {
            if (_isPause) return;

            if (_moveToPlayer)
            {
                RaftAttack();
            }
        }

        private void RaftAttack()
        {
            // The step grows with frame time; for example, _speed 1, acceleration 4 and deltaTime
            // 0.02 give 0.08 units this frame.
            float speed = _speed * Time.deltaTime * _acceleration;
            transform.position = Vector3.MoveTowards(transform.position, _target, speed);
            transform.LookAt(_target);
            // Switches to Action 5 once the attack layer is within _distanceForDetectRaft + 3, but
            // not during a detour.
            if (GetAnimator().GetInteger("Action") != 5 && !_tempSwim)
            {
                if (Physics.CheckSphere(transform.position, _distanceForDetectRaft+3,_layerForAttack))
                {
                    GetAnimator().SetInteger("Action",5);
                }
            }

            if (_onePerSecond < Time.time)
            {
                // If more than one Enemy-layer collider lies in a 0.8 sphere just below the
                // swimmer, it detours.
                if (Physics.OverlapSphere(transform.position + Vector3.down * 0.5f, 0.8f,LayerMask.GetMask("Enemy")).Length > 1)
                {
                    _tempSwim = true;
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        // Both branches shift 2.5 to 4.5 units toward -x. The first, whose
                        // Vector3.back factor is negative, moves 2.5 to 5.5 toward +z; the second
                        // moves the same amount toward -z.
                        _target = transform.position + Vector3.left * UnityEngine.Random.Range(2.5f, 4.5f) + Vector3.back * UnityEngine.Random.Range(-5.5f, -2.5f);
                    }
                    else
                    {
                        _target = transform.position + Vector3.left * UnityEngine.Random.Range(2.5f, 4.5f) + Vector3.back * UnityEngine.Random.Range(2.5f, 5.5f);
                    }
                    // Detour points are kept at y = -0.5, below the raft targets, which sit at y =
                    // -0.15 lowered by 0.2.
                    _target = new Vector3(_target.x, -0.5f, _target.z);

                    // Resets Action 5 to -1 so the approach stage can be chosen again after the
                    // detour.
                    if (GetAnimator().GetInteger("Action") == 5)
                    {
                        GetAnimator().SetInteger("Action", -1);
                    }
                }

                _onePerSecond = Time.time + 1f;
            }
                
            
            if (_tempSwim)
            {
                if ((transform.position - _target).magnitude < .1f)
                {
                    // Within 0.1 of the detour point, the swimmer re-targets the raft. If no raft
                    // object is found, the detour target stays. MoveTowards then lands on it
                    // exactly and the == test below ends the move there.
                    Vector3 nextPoint = GetNearObject()+Vector3.down*0.2f;
                    if (!float.IsNegativeInfinity(nextPoint.x))
                    {
                        _tempSwim = false;
                        _target = nextPoint;
                    }
                }
            }
            // Being within _distanceForDetectRaft of the attack layer ends the move before the
            // target point is reached.
            Collider[] tower = Physics.OverlapSphere(transform.position, _distanceForDetectRaft, _layerForAttack);
            if (tower.Length != 0)
            {
                OnEndMove();
            }
            else if (transform.position == _target)
            {
                OnEndMove();
            }
        }

        private void OnEndMove()
        {
            _moveToPlayer = false;
            // Turns toward a point 0.3 above the target over 0.5 s while the Done signal is sent
            // straight away.
            transform.DOLookAt(_target+Vector3.up*0.3f,0.5f);
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }
        
        /// <summary>
        /// Returns Vector3.negativeInfinity when nothing suitable lies within 200 units. Callers
        /// test the x component for this.
        /// </summary>
        public Vector3 GetNearObject()
        {
            Collider[] hitColliders = Physics.OverlapSphere(transform.position, 200f, _layerForAttack);
            if (hitColliders.Length == 0)
            {
                Debug.Log("[SwimmerMove] Error find object for attack");
                return Vector3.negativeInfinity;
            }
            // Only objects at exactly y = 0 qualify as raft pieces.
            var restrictedItems = hitColliders.ToList().FindAll((f) => f.transform.position.y == 0);
            if (restrictedItems == null || restrictedItems.Count == 0) return Vector3.negativeInfinity;
            var closest2 = restrictedItems.OrderBy(
                (f) => Vector3.Distance(f.transform.position, transform.position));
           
            Collider closest = closest2.FirstOrDefault();
            // Prefers the nearest construction with no wall at its position. If none qualifies,
            // the nearest filtered collider is used.
            foreach (Collider hit in closest2)
            {
                if (hit.GetComponent<ConstructionInstance>() != null && !_builderHelper.HasWall(hit.transform.position))
                {
                    closest = hit;
                    break;
                }
            }
           
            if (closest != null)
            {
                // Keeps x and z of the chosen object but fixes the height at -0.15.
                return new Vector3(closest.transform.position.x, -0.15f, closest.transform.position.z);
            }
           
            return Vector3.negativeInfinity;
        }

        /// <summary>
        /// Runs the callback stored by the latest StartAnimation call; the managers pass
        /// OnEndAnimation, which reports Done.
        /// </summary>
        public void EndJump()
        {
            _endAnimation?.Invoke();
        }

        public void EndSwim3()
        {
            // Reads the _animator field directly, so it relies on GetAnimator having filled the
            // field earlier.
            _animator.SetInteger("Action",7);
        }

        public void PlayJumpWater()
        {
            if (_jumpSound != null)
            {
                PlaySound(_jumpSound);
            }
        }

        /// <summary>
        /// Hitting layer 0 (Default) or layer 19 while chasing ends the move at once.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if(!_moveToPlayer) return;
            Debug.Log(other.gameObject.layer);
            if(other.gameObject.layer == 0 || other.gameObject.layer == 19)
            {
                Debug.Log("WALL");
                OnEndMove();
            }
        }
    }
}
