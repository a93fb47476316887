using System;
using Acme.Joys;
using DG.Tweening;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;
using Index = Survival.Islands.Data.Index;

namespace Survival.Controllers
{
    /// <summary>
    /// Drives the player's body: each frame the input the HUD's sticks leave in JoysPlayer walks
    /// and turns Movement, unless LockInput holds it; an AutoMove walks the player to a target
    /// until within its distance, then runs its callback after its delay. Also knows whether the
    /// player stands on an island or on the raft, from PlayerOnIsland.
    /// </summary>
    public class MovementController : IInitializable, ITickable, IDisposable
    {
        [Serializable]
        public class Settings
        {
            /// <summary>Walking speed in units per second at a full stick.</summary>
            public float Speed = 3f;
            /// <summary>How far the view turns up or down, in degrees.</summary>
            public float PitchClamp = 80f;
            /// <summary>The fall's acceleration, in units per second squared.</summary>
            public float Gravity = 9.8f;
        }

        private readonly PlayerOnIsland _playerOnIsland;
        private readonly Movement _movement;
        private readonly JoysPlayer _joys;
        private readonly AutoMove _autoMove;
        private readonly LockInput _lockInput;
        private readonly Settings _settings;
        private readonly Swimming _swimming;
        private readonly CharacterController _body;
        private bool _onIsland;
        private Vector3 _raftPosition;
        private bool _isSwimming;
        private float _fall;
        private float _lockedUntil;
        private Transform _target;
        private float _distance;
        private float _delay;
        private Action _onArrive;

        public MovementController(PlayerOnIsland playerOnIsland, Movement movement, JoysPlayerSettings joys, AutoMove autoMove,
            LockInput lockInput, Settings settings, Swimming swimming)
        {
            _swimming = swimming;
            _body = movement.GetComponent<CharacterController>();
            _playerOnIsland = playerOnIsland;
            _movement = movement;
            _joys = joys.Joys;
            _autoMove = autoMove;
            _lockInput = lockInput;
            _settings = settings;
        }

        public void Initialize()
        {
            _playerOnIsland.Listen(OnPlayerOnIsland);
            _autoMove.Listen(OnAutoMove);
            _lockInput.Listen(OnLockInput);
        }

        public void Dispose()
        {
            _playerOnIsland.Unlisten(OnPlayerOnIsland);
            _autoMove.Unlisten(OnAutoMove);
            _lockInput.Unlisten(OnLockInput);
        }

        public bool IsOnIsland() => _onIsland;

        public void Tick()
        {
            Fall();
            if (_target != null || _onArrive != null)
            {
                WalkToTarget();
                return;
            }

            if (Time.time < _lockedUntil)
            {
                return;
            }

            // On a ladder the stick climbs instead of walking.
            var velocity = _movement.UseLadder
                ? new Vector3(_joys.Sideways.Value, _joys.Straight.Value, 0) * _settings.Speed
                : new Vector3(_joys.Sideways.Value, 0, _joys.Straight.Value) * _settings.Speed;
            _movement.Move(ref velocity);
            _movement.Yaw(_joys.Yaw.Value * _joys.Sensitivity, 360);
            _movement.Pitch(_joys.Pitch.Value * _joys.Sensitivity, _settings.PitchClamp);
        }

        /// <summary>
        /// Tells when the player goes into or out of the water (Swimming); in the water the player
        /// floats at its level, on a ladder stays, on an island his body's moves let him fall onto the
        /// ground below, as the guards do, else falls until standing on the raft below
        /// (GroundDistance, 0 when there is none within reach).
        /// </summary>
        private void Fall()
        {
            var swimming = _movement.IsSwimming();
            if (swimming != _isSwimming)
            {
                _isSwimming = swimming;
                _swimming.Fire(swimming);
            }

            var position = _movement.Position;
            if (swimming || _movement.UseLadder)
            {
                _fall = 0;
                if (position.y < _movement.WaterLevel())
                {
                    _movement.SetPosition(new Vector3(position.x, _movement.WaterLevel(), position.z));
                }

                return;
            }

            _fall += _settings.Gravity * Time.deltaTime;
            var drop = _fall * Time.deltaTime;
            if (_onIsland)
            {
                // From a step up, so feet grown into the ground by the taller body there land on its top.
                _movement.SetPosition(position + Vector3.up * _body.stepOffset);
                _fall = _body.Move(Vector3.down * (_body.stepOffset + drop)) == CollisionFlags.Below ? 0 : _fall;
                return;
            }

            // The ground cast is a sphere of 0.25 from the body's centre.
            var aboveGround = _movement.GroundDistance - (_body.height * 0.5f - 0.25f);
            if (_movement.GroundDistance > 0 && aboveGround <= drop)
            {
                drop = Mathf.Max(aboveGround, 0);
                _fall = 0;
            }

            if (drop > 0)
            {
                _movement.SetPosition(position + Vector3.down * drop);
            }
        }

        private void WalkToTarget()
        {
            // A target gone while walking ends the walk where it is; the callback decides.
            var offset = _target ? _target.position - _movement.Position : Vector3.zero;
            offset.y = 0;
            if (offset.magnitude > _distance)
            {
                var velocity = _movement.transform.InverseTransformDirection(offset.normalized) * _settings.Speed;
                _movement.Move(ref velocity);
                return;
            }

            var onArrive = _onArrive;
            _target = null;
            _onArrive = null;
            DOVirtual.DelayedCall(_delay, () => onArrive?.Invoke());
        }

        private void OnAutoMove(Transform target, float distance, float delay, Action onArrive)
        {
            _target = target;
            _distance = distance;
            _delay = delay;
            _onArrive = onArrive;
        }

        private void OnLockInput(float time) => _lockedUntil = Time.time + time;

        /// <summary>
        /// Back from an island the player stands where he left the raft.
        /// </summary>
        private void OnPlayerOnIsland(bool onIsland, Index index)
        {
            if (onIsland && !_onIsland)
            {
                _raftPosition = _movement.transform.position;
            }
            else if (!onIsland && _onIsland)
            {
                _target = null;
                _onArrive = null;
                _movement.transform.position = _raftPosition;
            }

            _onIsland = onIsland;
        }
    }
}
