using System;
using System.Linq;
using Construct.Controllers;
using DefaultNamespace.Survival.Ai.Enemy;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.EnemyShark
{
    /// <summary>
    /// Shark swimming: circles the raft while idle, swims to the nearest floor piece, chases the
    /// player in the water. A player who goes swimming draws it from its circle or its way to the
    /// raft (AddAction), unless it was told the player is new.
    /// </summary>
    public class SharkMove : UniversalMove
    {
        private const float CIRCLE_RADIUS = 10f;
        private const float DEPTH = -0.5f;
        private const float BITE_DISTANCE = 1.2f;

        [Inject] private Builder _builder;
        [Inject] private Movement _player;
        [Inject] private EnemyActionDone _actionDone;
        [Inject] private Swimming _swimming;

        private enum Mode { None, Circle, ToRaft, ToPlayer }

        private Mode _mode;
        private float _speed = 2f;
        private float _acceleration = 1f;
        private float _angle;
        private Vector3 _target;
        private bool _peaceful;
        private bool _playerSwims;
        private bool _listening;

        /// <summary>
        /// Parameters: speed, and "newplayer" to leave a new player alone.
        /// </summary>
        public override void Idle(params string[] parameters)
        {
            if (_isStop)
                return;
            if (!_listening)
            {
                _swimming.Listen(OnSwimming);
                _listening = true;
            }
            if (parameters.Length > 0 && float.TryParse(parameters[0], out var speed))
                _speed = speed;
            _peaceful = parameters.Length > 1 && parameters[1] == "newplayer";
            _acceleration = 1f;
            _angle = Mathf.Atan2(transform.position.z, transform.position.x);
            _mode = Mode.Circle;
        }

        /// <summary>
        /// Heads for the nearest floor piece of the raft and returns it; null (and no move) when
        /// the raft has none.
        /// </summary>
        public override GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            if (_isStop)
                return null;
            var piece = _builder.GetConstructions()
                .Where(c => c != null && Mathf.Abs(c.transform.position.y) < 0.01f)
                .OrderBy(c => (c.transform.position - transform.position).sqrMagnitude)
                .FirstOrDefault();
            if (piece == null)
                return null;
            _acceleration = acceleration;
            _target = new Vector3(piece.transform.position.x, DEPTH, piece.transform.position.z);
            _mode = Mode.ToRaft;
            return piece.gameObject;
        }

        public override void MoveTo(float acceleration, Action startAttack = null)
        {
            if (_isStop)
                return;
            _acceleration = acceleration;
            _mode = Mode.ToPlayer;
        }

        private void Update()
        {
            if (_isPause || _isStop || _mode == Mode.None)
                return;

            if (_mode == Mode.Circle)
            {
                _angle += _speed / CIRCLE_RADIUS * Time.deltaTime;
                _target = new Vector3(Mathf.Cos(_angle) * CIRCLE_RADIUS, DEPTH, Mathf.Sin(_angle) * CIRCLE_RADIUS);
            }
            else if (_mode == Mode.ToPlayer)
            {
                // The player has left the water: the chase is given up.
                if (!_playerSwims)
                {
                    End(TypeEndAction.Fail);
                    return;
                }
                _target = new Vector3(_player.Position.x, DEPTH, _player.Position.z);
            }

            var position = Vector3.MoveTowards(transform.position, _target, _speed * _acceleration * Time.deltaTime);
            if (position != transform.position)
                transform.LookAt(position);
            transform.position = position;

            if (_mode != Mode.Circle && (transform.position - _target).magnitude < BITE_DISTANCE)
                End(TypeEndAction.Done);
        }

        private void End(TypeEndAction type)
        {
            _mode = Mode.None;
            _actionDone.Fire(Uid, type);
        }

        private void OnSwimming(bool swims)
        {
            _playerSwims = swims;
            if (swims && !_peaceful && !_isStop && (_mode == Mode.Circle || _mode == Mode.ToRaft))
                End(TypeEndAction.AddAction);
        }

        private void OnDestroy()
        {
            if (_listening)
                _swimming.Unlisten(OnSwimming);
        }
    }
}
