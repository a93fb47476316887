/*
 * Moves and animates a commando enemy that swims to a raft, climbs onto it and walks toward the
 * player. Manager calls switch its mode by setting flags: _moveToPlayer for swimming,
 * _moveToPlayerOnRaft for walking, plus timers for the climb and for tearing down a construction.
 * Update checks these in a fixed priority each frame, so at most one phase runs per frame. Each
 * phase reports its end through EnemyActionDone with the stored uid. Walking steers around
 * obstacles by picking random free points nearby, and a construction that keeps blocking it is
 * removed through Builder. Pause freezes the animator and audio and stops all Update work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Construct.Controllers;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Survival.Ai.Enemy;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommando
{
    public class CommandoMove : MonoBehaviour, IEnemyMove, IEnemyAct
    {
        [Inject] 
        private EnemyActionDone _enemyActionDone;

        [Inject] 
        private PlayerLookAt _lookAt;

        [Inject]
        private BuilderHelper _builderHelper;

        [Inject]
        private Movement _player;
        [Inject]
        private Builder _builder;
        
        [SerializeField] 
        private float _speed = 0;
        
        [SerializeField]
        private LayerMask _layerForAttack;
        
        /// <summary>
        /// Radius around the swimmer that is searched for _layerForAttack colliders. Any hit there
        /// ends the swim.
        /// </summary>
        [SerializeField]
        private float _distanceForDetectRaft;

        [SerializeField] 
        private float _timeToDestroyObject;

        [SerializeField] 
        private AudioClip _swimSound;

        [SerializeField]
        private AudioClip _jumpSound;
        
        private Animator _animator;
        private AudioSource _audio;
        private Action _endAnimation;
        
        
        /// <summary>
        /// A world position in all modes except the Climb step in StartAnimation, which treats it
        /// as a direction.
        /// </summary>
        private Vector3 _target;
        private float _acceleration;
        private bool _moveToPlayer = false;

        private bool _moveToPlayerOnRaft = false;

        /// <summary>
        /// First leg of a detour around an obstacle. When that leg is reached, _isMoveZomb2 takes
        /// over for the sideways second leg.
        /// </summary>
        private bool _isMoveZomb = false;

        private bool _isMoveZomb2 = false;

        private string _uid;
        /// <summary>
        /// Time after which a walker may fall off. It is set 0.4 seconds after a climb ends, so a
        /// freshly climbed enemy is not dropped at once.
        /// </summary>
        private float _timeToCanFall = 0;

        private float _waitClimb = 0;

        private bool _isPause = false;

        /// <summary>
        /// Nonzero while a construction teardown is pending, and it holds the time when that
        /// teardown completes.
        /// </summary>
        private float _timerDestroyObject;

        private string _objectForDestroy;

        private float _movementSpeed;
        private float _attackRange;

        /// <summary>
        /// Next time the swim crowding check may run, so that check happens at most once per
        /// second.
        /// </summary>
        private float _onePerSecond;
        private bool _tempSwim;

        /// <summary>
        /// The caller passes movement speed then attack range as strings, and both indices are
        /// read. TryParse always writes its out value, so a string that fails to parse leaves 0
        /// rather than the default 1.
        /// </summary>
        public void Idle(params string[] parameters)
        {
            if (parameters.Length == 0)
            {
                return;
            }
            _movementSpeed = 1;
            _attackRange = 1;
            float.TryParse(parameters[0], out _movementSpeed);
            float.TryParse(parameters[1], out _attackRange);
        }

        public void Move(Vector3 point, float time)
        {
           
        }

        /// <summary>
        /// Sets a trigger named by uid. "Climb" starts a 1.25 s wait that Update turns into a Done
        /// report, and shifts the body 0.4 units against the normalized _target over the same time.
        /// </summary>
        public void StartAnimation(string uid, Action endAnimation)
        {
            _endAnimation = endAnimation;
            GetAnimator().SetTrigger(uid);

            if (uid == "Climb")
            {
                _waitClimb = Time.time + 1.25f;
                transform.DOMove(transform.position - _target.normalized * 0.4f, 1.25f);
            }

            if (uid == "Swim")
            {
                _speed += Random.Range(-0.08f, 0.08f);
            }
        }

        /// <summary>
        /// Sets the Action integer. Index 0 starts the looping swim sound, and index 4 slides the
        /// body 0.5 units along −x in 0.5 s.
        /// </summary>
        public void StartAnimation(int index, Action endAnimation)
        {
            _endAnimation = endAnimation;
            GetAnimator().SetInteger("Action", index);
            if (index == 0)
            {
                PlaySoundLoop(_swimSound);
            }

            if (index == 4)
            {
                transform.DOMoveX(transform.position.x - 0.5f, 0.5f);
            }
            Debug.Log(index);
        }

        /// <summary>
        /// Aims 0.2 below the chosen object. If no object is found, the sentinel x of negative
        /// infinity makes it report AddAction instead of swimming. It returns null in both
        /// branches.
        /// </summary>
        public GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            _acceleration = acceleration;
            _target =  GetNearObject() + Vector3.down * 0.2f;
            if (float.IsNegativeInfinity(_target.x))
            {
                _enemyActionDone.Fire(_uid, TypeEndAction.AddAction);
                return null;
            }
            

            _moveToPlayer = true;
            return null;
        }

        /// <summary>
        /// Clears any detour in progress and snaps the height to 0.082 before walking begins.
        /// </summary>
        public void MoveTo(float acceleration, Action startAttack = null)
        {
            _isMoveZomb = false;
            _isMoveZomb2 = false;
            transform.position = new Vector3(transform.position.x, 0.082f, transform.position.z);
            _moveToPlayerOnRaft = true;
            _acceleration = acceleration;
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

        /// <summary>
        /// Drops walking and any pending teardown. It leaves the swim flag and the climb timer
        /// untouched.
        /// </summary>
        public void Stop()
        {
            _moveToPlayerOnRaft = false;
            _timerDestroyObject = 0;
        }

        /// <summary>
        /// Repeated calls are ignored. The animator speed is set to 0, and audio is paused only if
        /// it has been fetched before.
        /// </summary>
        public void Pause()
        {
            Debug.Log("PAUSE");
            if (_isPause == true)
            {
                return;
            }
            
            var animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 0;
            }
            
            _isPause = true;
            if (_audio != null)
            {
                _audio.Pause();
            }
        }

        private Animator GetAnimator()
        {
            // The this != null check uses Unity's test for a destroyed object, so the lookup is
            // skipped once the component is gone.
            if (this != null && gameObject != null && _animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }

        public void Resume()
        {
            Debug.Log("RESUME");
            if (_isPause == false)
            {
                return;
            }

            var animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 1;
            }
            
            _isPause = false;
            if (_audio != null)
            {
                _audio.UnPause();
            }
            
        }

        /// <summary>
        /// One-shot sounds are dropped while paused. The looping sound below does not check the
        /// pause flag.
        /// </summary>
        private void PlaySound(AudioClip clip)
        {
            if (_isPause == true)
            {
                return;
            }
            
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }

            _audio.PlayOneShot(clip);
        }

        private void PlaySoundLoop(AudioClip clip)
        {
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }

            _audio.clip = clip;
            _audio.loop = true;
            _audio.Play();
        }

        /// <summary>
        /// Priority order each frame: pause, then swimming, then the climb wait, then the teardown
        /// timer, then walking. Each branch returns early, so lower branches wait until the higher
        /// ones clear.
        /// </summary>
        private void Update() 
        {
            if (_isPause == true)
            {
                return;
            }
            
            if (_moveToPlayer == true)
            {
                RaftAttack();
                return;
            }

            if (_waitClimb != 0)
            {
                if (_waitClimb < Time.time)
                {
                    _waitClimb = 0;
                    _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                    // Arms the fall check 0.4 seconds after the climb has finished.
                    _timeToCanFall = Time.time + 0.4f;
                }

                return;
            }

            if (_timerDestroyObject != 0)
            {
                if (_timerDestroyObject < Time.time)
                {
                    _timerDestroyObject = 0;
                    // Removes the construction by uid, then resumes the Move animation and
                    // walking.
                    _builder.RemoveObject(_objectForDestroy);
                    StartAnimation("Move", null);
                    _moveToPlayerOnRaft = true;
                }
                return;
            }

            if (_moveToPlayerOnRaft == true)
            {
                PlayerAttack();
            }
        }

        /// <summary>
        /// Walking runs in this order: first a possible fall, then the reach-the-player check, then
        /// the two detour legs, and finally a direct chase.
        /// </summary>
        private void PlayerAttack()
        {
            if (_moveToPlayer == false)
            {
                if (_timeToCanFall != 0 && _timeToCanFall < Time.time)
                {
                    // Falls only after the grace time has passed and when no _layerForAttack
                    // collider lies under the feet. The body sinks to y −1.8 over 0.5 s, then
                    // reports AddAction.
                    if (NotFoundationForZomb() == true)
                    {
                        _timeToCanFall = Time.time + 0.01f;
                        _moveToPlayerOnRaft = false;
                        StartAnimation("Fall", null);
                        transform.DOMoveY(-1.8f, 0.5f).OnComplete(() =>
                        {
                            _enemyActionDone.Fire(_uid, TypeEndAction.AddAction);
                        });
                        return;
                    }
                }
           
                if (IsCanMove() == true)
                {
                    // Stops slightly inside the range. For example, an attack range of 1 stops at
                    // under 0.9 from the player.
                    if ((_player.transform.position - transform.position).magnitude < _attackRange - 0.1f)
                    {
                        _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                        _moveToPlayerOnRaft = false;
                        return;
                    }
                }
            }



            if (_isMoveZomb == true)
            {
               
                // Exact equality works because MoveTowards lands precisely on the target.
                // cos(±1.57) is about 0 and sin is ±1, so the second leg is offset about 0.4 along
                // ±z.
                if (transform.position == _target)
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        _target += new Vector3(0.4f * Mathf.Cos(1.57f), _target.y, 0.4f * Mathf.Sin(1.57f));
                    }
                    else
                    {
                        _target += new Vector3(0.4f * Mathf.Cos(-1.57f), _target.y, 0.4f * Mathf.Sin(-1.57f));
                    }

                    _isMoveZomb = false;
                    _isMoveZomb2 = true;
                    return;
                }
                MoveZomb();
                return;
            }

            if (_isMoveZomb2 == true)
            {
                // The second leg walks through Moving, so a new obstacle there can start another
                // detour.
                if (transform.position == _target)
                {
                    _isMoveZomb2 = false;
                    return;
                }
                Moving();
                return;
            }
            
            
            // Chases the player at the enemy's own height.
            _target = new Vector3(_player.transform.position.x, transform.position.y, _player.transform.position.z);
            Moving();
        }

        private bool NotFoundationForZomb()
        {
            // True when a sphere of radius 0.4 placed 0.5 below the enemy touches nothing on
            // _layerForAttack.
            return Physics.OverlapSphere(transform.position + Vector3.down * 0.5f, 0.4f, _layerForAttack).Length == 0;
        }

        /// <summary>
        /// If the way is clear it steps toward _target. Otherwise it picks a free point, and a
        /// result equal to the current position means no free point was found, so no detour starts.
        /// </summary>
        private void Moving()
        {
            if (IsCanMove() == true)
            {
                MoveZomb();
                return;
            }

            _target = FindFreePlace();
            

            if (_target != transform.position)
            {
                _isMoveZomb2 = false;
                _isMoveZomb = true;
            }
        }

        private void MoveZomb()
        {
            // For example, movement speed 2, _speed 0.5, deltaTime 0.02 and acceleration 1 give a
            // step of 0.02 units.
            var step = _movementSpeed * _speed *
                       Time.deltaTime * _acceleration;
            transform.position =
                Vector3.MoveTowards(transform.position, _target, step);
                        
            transform.LookAt(_target);
        }

        /// <summary>
        /// Only colliders within 0.13 units count. A collider on layer 10 or 18, or named Water,
        /// never blocks. The first other collider blocks the move, and if it is a construction that
        /// ContinueWalk rejects, a teardown starts that lasts _timeToDestroyObject seconds.
        /// </summary>
        private bool IsCanMove()
        {
            var colls = Physics.OverlapSphere(transform.position, 0.13f);
            if (colls.Length == 0)
            {
                Debug.Log("пусто");
                return true;
            }

            foreach (var col in colls)
            {
                if (col.gameObject.layer != 10 &&
             
                    col.gameObject.layer != 18 && 
                    col.gameObject.name != "Water")
                {
                    var constr = col.GetComponent<ConstructionInstance>();
                    if (constr != null)
                    {
                        Debug.Log("obj=" + constr.Uid);
                        if (ContinueWalk(constr.Uid) == false)
                        {
                            _moveToPlayerOnRaft = false;
                            StartAnimation(3, null);
                            _objectForDestroy = constr.Uid;
                            transform.DOLookAt(col.transform.position, 0.75f);
                            _timerDestroyObject = Time.time + _timeToDestroyObject;
                        }
                    }

                    return false;
                }
            }
            return true;
        }

        private Dictionary<string, int> _constuctionsNotAllowWalk;

        private Vector3[] _points;
        
        /// <summary>
        /// Counts blocked checks for each construction uid. The first check adds 0 and allows
        /// walking, and each later one increments the count. On the eighth check the count reaches
        /// 7, the entry is removed and false triggers a teardown, so counting restarts afterward.
        /// </summary>
        private bool ContinueWalk(string constr)
        {
            if (_constuctionsNotAllowWalk == null)
            {
                _constuctionsNotAllowWalk = new Dictionary<string, int>();
            }
            
            if (_constuctionsNotAllowWalk.ContainsKey(constr) == false)
            {
                _constuctionsNotAllowWalk.Add(constr, 0);
                return true;
            }

            _constuctionsNotAllowWalk[constr]++;

            if (_constuctionsNotAllowWalk[constr] >= 7)
            {
                _constuctionsNotAllowWalk.Remove(constr);
                return false;
            }
            return true;
        }
        
        
        

        /// <summary>
        /// Tries up to 50 random picks (5 × 10) among the ring points. It casts 0.4 units from 0.3
        /// above the enemy toward each pick and returns the first pick with no hit. If all 50 are
        /// blocked it returns the current position.
        /// </summary>
        private Vector3 FindFreePlace()
        {
            var orig = transform.position + Vector3.up * 0.3f;
            var poin = GetPoints(0.5f);
            _points = poin;
            for (int i = 0; i < poin.Length * 5; i++)
            {

                var random = Random.Range(0, poin.Length);
                var trueDir = poin[random] + orig;
                // The ray direction is the point alone, so its length is 0.5.
                var visible = !Physics.Raycast(orig, poin[random], 0.4f);
                if (visible == true)
                {
                    // The result keeps the enemy's own height.
                    return new Vector3(trueDir.x, transform.position.y, trueDir.z);
                }
            }
            
            Debug.Log("нужно рушить, идти некуда");
            return transform.position;
        }

        /// <summary>
        /// Editor-only view of the ring of candidate points sampled most recently.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (_points == null || _points.Length == 0)
            {
                return;
            }

            for (int i = 0; i < _points.Length; i++)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawSphere(_points[i] + transform.position, 0.25f);

                Gizmos.color = Color.green;
                var next = i != _points.Length - 1 ? _points[i + 1] : _points[0];
                Gizmos.DrawLine(_points[i], next);
            }
        }

        
        /// <summary>
        /// Returns 10 points on the XZ plane, 36° (2π/10) apart at the given radius, relative to
        /// the enemy.
        /// </summary>
        private Vector3[] GetPoints(float radius)
        {
            Vector3[] vectorsposition = new Vector3[10];
            float angle = 2 * Mathf.PI / vectorsposition.Length;
            for (int i = 0; i < vectorsposition.Length; i++)
            {
                float theta = angle * i;
                vectorsposition[i] = new Vector3(Mathf.Cos(theta) * radius, 0, Mathf.Sin(theta) * radius);
            }
            return vectorsposition;
        }
        /// <summary>
        /// The swim step leaves out _movementSpeed. The target height is capped at −0.35, so the
        /// swimmer stays below the surface.
        /// </summary>
        private void RaftAttack()
        {
            var step = _speed * Time.deltaTime * _acceleration;
            if (_target.y > -0.35f)
            {
                _target = new Vector3(_target.x, -0.35f, _target.z);
            }
            transform.position =
                Vector3.MoveTowards(transform.position, _target, step);
                
            transform.LookAt(_target);


            if (Time.time > _onePerSecond)
            {
                // More than one Enemy-layer collider near the swimmer sends it on a random
                // sidestep of 2.5–4.5 along −x. The first branch goes 2.5–5.5 toward +z and the
                // second toward −z.
                if (Physics.OverlapSphere(transform.position + Vector3.down * 0.5f, 0.8f, LayerMask.GetMask("Enemy")).Length > 1)
                {
                    _tempSwim = true;
                    if (Random.Range(0, 2) == 0)
                    {
                        _target = transform.position + Vector3.left * Random.Range(2.5f, 4.5f) + Vector3.back * Random.Range(-5.5f, -2.5f);
                    }
                    else
                    {
                        _target = transform.position + Vector3.left * Random.Range(2.5f, 4.5f) + Vector3.back * Random.Range(2.5f, 5.5f);
                    }

                    _target = new Vector3(_target.x, -0.5f, _target.z);

                    if (GetAnimator().GetInteger("Action") == 5)
                    {
                        GetAnimator().SetInteger("Action", -1);
                    }
                }
                _onePerSecond = Time.time + 1.0f;
            }
            
            if (_tempSwim == true)
            {
                // Once within 0.1 of the sidestep point it aims back at the nearest object. That
                // object's y of −0.15 plus 0.5 gives 0.35, which the cap lowers to −0.35.
                var mag = (transform.position - _target).magnitude;
                if (mag < 0.1f)
                {
                    _target = GetNearObject() + Vector3.up * 0.5f;
                    _tempSwim = false;
                }
            }
            
            var shore = Physics.OverlapSphere(transform.position, _distanceForDetectRaft, _layerForAttack);
            if (shore.Length != 0)
            {
                Debug.Log("EndSwim");
                OnEndMove();
                return;
            }

            if (transform.position == _target)
            {
                OnEndMove();
            }
        }

        /// <summary>
        /// Ends swimming and turns toward a point 0.3 above the target before reporting Done.
        /// </summary>
        private void OnEndMove()
        {
            _moveToPlayer = false;
            transform.DOLookAt(_target + Vector3.up * 0.3f, 0.5f);
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }

        public Vector3 GetNearObject()
        {
            // Searches 200 units and keeps only colliders at exactly y 0, sorted by distance. The
            // nearest construction without a wall is preferred, and if none qualifies the nearest
            // collider overall is used. Negative infinity is the result when nothing is found.
            var obj = Physics.OverlapSphere(transform.position, 200, _layerForAttack);
            if (obj.Length == 0)
            {
                Debug.Log("[SwimmerMove] Error find object for attack");
                return Vector3.negativeInfinity;
            }

            var listObj = obj.ToList().FindAll(f => f.transform.position.y == 0);
            if (listObj == null || listObj.Count == 0)
            {
                return Vector3.negativeInfinity;
            }
            var sort = listObj.OrderBy(f => Vector3.Distance(f.transform.position, transform.position));
   
            var theNearestObject = sort.FirstOrDefault();
            foreach (var col in sort)
            {
                if (col.GetComponent<ConstructionInstance>() != null)
                {
                    if (_builderHelper.HasWall(col.transform.position) == false)
                    {
                        theNearestObject = col;
                        break;
                    }
                }
            }

            if (theNearestObject != null)
            {
                return new Vector3(theNearestObject.transform.position.x, -0.15f, theNearestObject.transform.position.z);
            }

            return Vector3.negativeInfinity;
        }
        

        /// <summary>
        /// Invokes the callback from the most recent StartAnimation call. That callback is not
        /// cleared, so a later EndJump calls it again.
        /// </summary>
        public void EndJump()
        {
            Debug.Log("END JUMP!!!!!!!!!!!!!!!!!");
            _endAnimation?.Invoke();
        }

        public void PlayJumpWater()
        {
            if (_jumpSound != null)
            {
                PlaySound(_jumpSound);
            }
        }
    }
}
