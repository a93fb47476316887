/*
 * Runs the raft hook. PressStart steps a None, Drop, Pull state machine, and Press turns hold time
 * or remaining distance into a 0 to 1 force. Drop throws the hook with that force, and Update
 * flies it under gravity until a raycast on _maskHit hits. Water or item hits report the
 * horizontal distance to the camera; other hits call onMiss and show a message. When not flying,
 * nearby pickables are attached to the hook, and _pull reels it back. Take returns the ordinary
 * catches' uids.
 */
using System;
using System.Collections.Generic;
using Adrvertise;
using Survival.Components;
using Survival.Components.Tags;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;
using DG.Tweening;

namespace Survival.Drawers
{
    public class HookDrawer : MonoBehaviour
    {
        [Inject] private ArmsDrawer _armsDrawer;
        [Inject] private AddSpecialItem _getSpecial;
        [Inject] private EventMessage _eventMessage;
        [Inject] private MovementController _movement;
        [Inject] private AnalyticsRaft _analyticsRaft;

        [SerializeField] private LineRenderer _line;
        [SerializeField] private float _speed;
        [SerializeField] private float _gravity;
        [SerializeField] private LayerMask _mask;
        [SerializeField] private LayerMask _maskHit;
        /// <summary>
        /// Divisor of _speed while reeling back, so a larger value means a slower return.
        /// </summary>
        [SerializeField] private float _hookBackSpeed = 3f;
        [Header("-----Drop Object Mesh-----")] [SerializeField]
        private MeshFilter _mesh;

        [SerializeField] private MeshRenderer _meshRenderer;

        /// <summary>
        /// Objects caught so far, parented to the hook until Take destroys them.
        /// </summary>
        private readonly List<PickableComponent> _pickable = new List<PickableComponent>();

        private Action<double> _onCollide;
        private Action _onMiss;

        private int _defaultMask;

        private float _pressTime;
        private float _force;

        private float _hookStartPullDist;

        /// <summary>
        /// Hold time in seconds that gives full throw force; a 0.05 s hold gives 0.5.
        /// </summary>
        private float _actionTime = 0.1f;
        private Quaternion _finalLook = Quaternion.identity;
        /// <summary>
        /// Scales the forward part of the throw and is reset to 1 on every hit.
        /// </summary>
        public float DropSpeed { get; set; }

        private Vector2 _vector2Temp1;
        private Vector2 _vector2Temp2;

        /// <summary>
        /// Number appended to the tutorial thatch analytics event, counting up from 1.
        /// </summary>
        private int _currentTutorialThatch = 1;
        private Transform _camera;
        private Transform _hand;

        private Vector3 _velocity;
        private Vector3 _position;
        private Vector3 _previous;
        private RaycastHit _hit;
        private bool _flying;
        private HookState _state;
        private bool _pull;

        public enum HookState
        {
            None,
            Drop,
            Pull,
        }

        private void Start()
        {
            DropSpeed = 1;
            _hand = FindObjectOfType<HandTag>().transform;
            _camera = Camera.main.transform;
            gameObject.SetActive(false);
            _state = HookState.None;
            _flying = false;
            _pull = false;

            _defaultMask = LayerMask.NameToLayer("Default");
        }

        private void Update()
        {
            _line.SetPosition(0, _hand.position);
            _line.SetPosition(1, transform.position);

            if (_flying)
            {
                _position += _velocity * Time.deltaTime;

                var direction = _position - _previous;
                var magnitude = direction.magnitude;

                // A zero step would yield a NaN direction; the magnitude check keeps it out of the
                // raycast.
                direction /= magnitude;

                if (magnitude > 0 && Physics.Raycast(_previous, direction, out _hit, magnitude, _maskHit))
                {
                    _flying = false;
                    DropSpeed = 1;
                    _position = _hit.point;
                    transform.position = _hit.point;

                    if (_hit.collider.CompareTag("Water") || _hit.collider.CompareTag("Item"))
                    {
                        // Keeps only yaw and roll, so the hook levels its pitch while being pulled
                        // back.
                        _finalLook = Quaternion.Euler(0, transform.eulerAngles.y, transform.eulerAngles.z);
                        _onCollide(HookDistanceAtCamInV2());
                    }
                    else
                    {
                        _onMiss();
                        _eventMessage.Fire("HookNotEnoughDistance", EventMessageType.Timer);
                    }
                }

                _previous = transform.position;
                transform.position = _position;

                _velocity.y -= _gravity * Time.deltaTime;

                transform.rotation = Quaternion.LookRotation(direction);
            }
            else
            {
                // Runs every frame the hook is not flying, including while it rests in the water
                // and while it is reeled in.
                var collections = Physics.OverlapSphere(transform.position, 1, _mask);
                foreach (var collection in collections)
                {
                    var floatingItem = collection.GetComponent<FloatingItemComponent>();
                    // No item is caught while the player stands on an island.
                    if (!_movement.IsOnIsland())
                    {
                        if (floatingItem)
                        {
                            floatingItem.IsFloating = false;
                        }
                        
                        var component = collection.GetComponent<PickableComponent>();
                        if (component)
                        {
                            component.Disable();
                            collection.transform.SetParent(transform);
                            // Tweens the caught object to the hook's centre over 0.4 s.
                            collection.transform.DOLocalMove(new Vector3(), 0.4f);
                            _pickable.Add(component);
                            component.IsPickable = false;
                        }
                        else
                        {
                            Debug.LogError("не найде Pickup компонент на пойманном объекте " + collection.name);
                        }
                    }
                }
            }


            if (_pull)
                HookMoveToCam();
        }

        private void HookMoveToCam()
        {
            if (transform.rotation != _finalLook)
            {
                // Lerp clamps t to 1, so at frame times above about 1/60 s the rotation snaps
                // straight to _finalLook.
                transform.rotation = Quaternion.Lerp(transform.rotation, _finalLook, 60 * Time.deltaTime);
            }

            // Moves only horizontally toward the camera, keeping the hook's height; _speed 9 with
            // _hookBackSpeed 3 gives 3 units per second.
            transform.position = Vector3.MoveTowards(transform.position,
                new Vector3(_camera.position.x, transform.position.y, _camera.position.z),
                _speed / _hookBackSpeed * Time.deltaTime);
        }

        private float HookDistanceAtCamInV2()
        {
            _vector2Temp1.Set(transform.position.x, transform.position.z);
            _vector2Temp2.Set(_camera.position.x, _camera.position.z);
            // Distance in the XZ plane between hook and camera.
            return Mathf.Clamp(Vector2.Distance(_vector2Temp1, _vector2Temp2), 0, int.MaxValue);
        }

        public void Drop()
        {
            _line.positionCount = 2;
            transform.position = _hand.transform.position;
            transform.rotation = _camera.transform.rotation;
            gameObject.SetActive(true);

            _position = transform.position;
            _previous = _position;
            // Per unit of force the direction is 0.25 up and DropSpeed forward, in the camera's
            // frame. A force of 0 gives zero velocity, so the hook then falls only under gravity.
            var throwDirection = transform.TransformDirection(new Vector3(0, 0.25f, DropSpeed) * _force);
            _velocity = _speed * throwDirection;

            _flying = true;
        }

        public string[] Take()
        {
            gameObject.SetActive(false);
            // Tutorial analytics look only at the first caught object.
            if (_pickable.Count > 0 && _pickable[0].Uid == "TutorialThatch")
            {
                _analyticsRaft.OnTutorialEvent("raft.thatch.collect." + _currentTutorialThatch);
                _currentTutorialThatch++;
            }

            if (_pickable.Count > 0 && _pickable[0].Uid == "TutorialBox")
            {
                _analyticsRaft.OnTutorialEvent("box.done");
            }

            _line.SetPosition(0, Vector3.zero);
            _line.SetPosition(1, Vector3.zero);

            var uids = new List<string>();
            for (var i = 0; i < _pickable.Count; i++)
            {
                if (_pickable[i].Special == false)
                {
                    uids.Add(_pickable[i].Uid);
                }
                else
                {
                    _getSpecial.Fire(_pickable[i].Uid);
                }
                
                // Each caught object is destroyed after its uid is recorded or its special signal
                // fired.
                PickableComponent component = _pickable[i];
                if (component != null)
                {
                    component.Destroy();
                }
            }

            _pickable.Clear();
            _state = HookState.None;
            return uids.ToArray();
        }

        public void Listen(Action<double> onCollide, Action onMiss)
        {
            _onCollide = onCollide;
            _onMiss = onMiss;
        }

        public void Unlisten()
        {
            _onCollide = null;
            _onMiss = null;
        }

        /// <summary>
        /// First press records the start time and copies the held tool's look. The second press
        /// switches to Pull and stores the current distance as the reference. Any later press
        /// starts reeling.
        /// </summary>
        public void PressStart()
        {
            if (_state == HookState.None)
            {
                SetDropObjectMesh();
                _state = HookState.Drop;
                _pressTime = Time.time;
            }
            else if (_state == HookState.Drop)
            {
                _state = HookState.Pull;
                _hookStartPullDist = HookDistanceAtCamInV2();
            }
            else
            {
                _pull = true;
            }
        }

        private string _objectName;

        /// <summary>
        /// Copies the held object's mesh and materials only when its name differs from the last one
        /// copied.
        /// </summary>
        private void SetDropObjectMesh()
        {
            var currentObject = _armsDrawer.Current;
            if (currentObject == null) return;
            if (_objectName == currentObject.name) return;

            var currentMesh = currentObject.GetComponentInChildren<MeshFilter>();
            _mesh.mesh = currentMesh.mesh;
            var currentRenderer = currentObject.GetComponentInChildren<MeshRenderer>();
            _meshRenderer.materials = currentRenderer.materials;
            _objectName = currentObject.name;
        }

        /// <summary>
        /// In Drop, force is elapsed time since the first press over _actionTime, clamped to 0..1.
        /// In Pull, force is current distance over start distance: 6 of 12 gives 0.5, and a zero
        /// start gives 0. In None it is 0. The value is stored for the next Drop.
        /// </summary>
        public float Press()
        {
            _force = 0;

            if (_state == HookState.Drop)
            {
                _force = Mathf.Clamp((Time.time - _pressTime) / _actionTime, 0, 1);
            }
            else if (_state == HookState.Pull)
            {
                _force = _hookStartPullDist != 0 ? HookDistanceAtCamInV2() / _hookStartPullDist : 0;
            }

            return _force;
        }

        public void Release()
        {
        }

        /// <summary>
        /// True only while the hook is in flight.
        /// </summary>
        public bool GetStatePress()
        {
            return _flying;
        }

        public void StopPress()
        {
            _pull = false;
        }

        /// <summary>
        /// Returns to None and stops reeling without releasing any caught objects.
        /// </summary>
        public void HookDefaulState()
        {
            _state = HookState.None;
            StopPress();
        }
    }
}
