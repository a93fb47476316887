/*
 * Drives a first-person CharacterController. Callers feed yaw and pitch deltas and a velocity; the
 * component turns the body about its up axis, tilts its first child, moves, and records whether it
 * landed on something. It also answers swimming and ladder queries, plays a damage sound, advances
 * a tutorial step once the view turns, and adjusts capsule height when the map position changes.
 * It can also turn the view smoothly toward a point over several frames. Signal subscriptions made
 * in Awake are released when the level unloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LoadLevelManager.Signals;
using Observer;
using Other;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Views
{
	[RequireComponent(typeof(CharacterController))]
	public class Movement : MonoBehaviour
	{
		public float GroundDistance { get; private set; }

		public bool UseLadder
		{
			get
			{
				// _lookAngle is the angle in degrees between the horizontal forward and the
				// direction to the touched ladder, refreshed in Update; facing 150 degrees or more
				// away disables ladder use.
				return _touchLadder && _lookAngle < 150;
			}
		}

		public bool Grounded
		{
			get { return _grounded; }
		}
		
		/// <summary>
		/// Holds at most one ladder, because EnterLadder adds only while no ladder is being
		/// touched.
		/// </summary>
		private List<GameObject> _usedLadder = new List<GameObject>();

		[SerializeField] private AudioSource _audio;
		[SerializeField] private AudioClip _getDamageAudioClip;
		
		[Inject] private Damage _onDamage;
		[Inject] private TutorialStepDone _stepDone;
		
		[Inject] private PlayerLookAt _playerLookAt;
		[Inject] private UnloadLevel _unloadLevel;

		[Inject] private ObserverManager _observerManager;

		private CharacterController _controller;
		private Quaternion _rotation;
		private Transform _transform;
		private bool _grounded;
		private float _yaw;
		private float _pitch;
		private RaycastHit _hit;
		private Transform _child;
		
		private bool _tutorial;

		private WaterMove _water;
		private bool _isRotaion;
		private Vector2 _rotateDelta;
		private int _rotateCount;
		private float _neededPitch;
		private float _neededYaw;
		private bool _touchLadder;
		private bool _hasFocus = true;
		private float _lookAngle;

		
		public Vector3 Position
		{
			get
			{
				if (_transform == null)
				{
					_transform = transform;
				}
				return _transform.position;
			}
		}

		private void Awake()
		{
			_controller = GetComponent<CharacterController>();
			_transform = transform;
			// The first child carries the pitch, so the hierarchy must have at least one child.
			_child = _transform.GetChild(0);
			// Yaw is applied on top of this starting rotation.
			_rotation = transform.localRotation;
			
			_water = FindObjectOfType<WaterMove>();

			_onDamage.Listen(PlayAudio);
			_stepDone.Listen(OnTouch);
			_playerLookAt.Listen(FocusOn);

			_unloadLevel.Listen(Dispose);

			_observerManager.GetObserver<GlobalMap.Data.Position>("PlayerPosition").Update += ChangePlayerPosition;
		}
		
		public void SetPosition(Vector3 position)
		{
			if (_transform == null)
			{
				_transform = transform;
			}
			_transform.position = position;
		}

		public void LookAt(Vector3 position)
		{
			if (_transform == null)
			{
				_transform = transform;
			}
			_transform.LookAt(position);
		}

		public Vector3 Velocity
		{
			get { return _controller.velocity; }
		}

		public void Yaw(float angle, float clamp)
		{
			// Yaw accumulates and is then clamped, e.g. yaw 70 plus angle 20 with clamp 80 gives
			// 80.
			_yaw = Clamp(_yaw + angle, clamp);
			_transform.localRotation = _rotation * Quaternion.AngleAxis(_yaw, Vector3.up);
		}

		public void Pitch(float angle, float clamp)
		{
			_pitch = Clamp(_pitch + angle, clamp);
			_child.localRotation = Quaternion.AngleAxis(_pitch, Vector3.left);
		}

		private void ChangePlayerPosition(GlobalMap.Data.Position position)
		{
			var isIsland = position == GlobalMap.Data.Position.Island;
			
			if (_controller)
			{
				// The capsule is 1.6 tall on the island and 1.2 everywhere else.
				_controller.height = isIsland ? 1.6f : 1.2f;
			}
		}
		
		private void Dispose()
		{
			_onDamage.Unlisten(PlayAudio);
			_stepDone.Unlisten(OnTouch);
			_playerLookAt.Unlisten(FocusOn);

			_unloadLevel.Unlisten(Dispose);
		}

		private void PlayAudio(string s, int damage)
		{
			// Only hits of more than 2 damage play the sound.
			if (damage > 2)
			{
				Play(_getDamageAudioClip);
			}
		}

		private void OnTouch(string uid)
		{
			if (uid == "Move")
			{
				_tutorial = true;
			}
		}

		public void Play(AudioClip clip)
		{
			_audio.PlayOneShot(clip);
		}

		public void Move(ref Vector3 velocity)
		{
			var h = Input.GetAxis("Horizontal");
			var v = Input.GetAxis("Vertical");
			var controls = new Vector3(h, 0, v);

			// With no input, the caller's velocity is kept; any input replaces it entirely with
			// the raw axes, including a zero y component.
			if (controls != Vector3.zero)
			{
				velocity = controls;
			}

			// Velocity is in local space and is turned into world space by the body's rotation.
			CollisionFlags flags = _controller.Move(_transform.TransformDirection(velocity)*Time.deltaTime);
			_grounded = (flags & CollisionFlags.Below) != 0;
		}

		private static float Clamp(float angle, float half)
		{
			// Wraps once by a full turn, then clamps to plus or minus half, e.g. 370 with half 80
			// becomes 10.
			if (angle < -360) angle += 360;
			if (angle > 360) angle -= 360;
			return Mathf.Clamp(angle, -half, half);
		}

		public bool IsSwimming()
		{
			Physics.SphereCast(transform.position, 0.25f, -transform.up, out _hit, 10, 
				LayerMask.GetMask("Foundation"));
			GroundDistance = _hit.distance;
			// With no WaterMove in the scene, the water level is 0.
			return transform.position.y <= WaterLevel();
		}
		
		public float WaterLevel()
		{
			if (_water == null) return 0;
			return _water.transform.position.y;
		}

		private void Update()
		{
			// Input processing pauses while the application window lacks focus.
			if (!_hasFocus)
			{
				return;
			}

			if (_touchLadder)
			{
				Vector2 ladderPosition = new Vector2(_usedLadder[0].transform.position.x, _usedLadder[0].transform.position.z);
				Vector2 playerPosition = new Vector2(transform.position.x, transform.position.z);
				Vector2 playerFowardMove = new Vector2(transform.forward.x, transform.forward.z);
				Vector2 ladderForward = ladderPosition - playerPosition;
				_lookAngle = Vector2.Angle(playerFowardMove, ladderForward);
			}

			if (_tutorial)
			{
				float y = _child.eulerAngles.y;
				// This is the child's world euler y, so it reflects body yaw; a turn of roughly 15
				// to 20 degrees either way completes the step once, since _tutorial is then
				// cleared.
				if (y > 340 && y < 345 || y > 15 && y < 20)
				{
					_tutorial = false;
					_stepDone.Fire("Look");
				}
			}
		}

		private void LateUpdate()
		{
			if (!_isRotaion)
			{
				return;
			}
			
			// Applies one precomputed step per frame, then snaps to the exact target; only the
			// stored angles change here, and they reach the transforms on the next Yaw or Pitch
			// call.
			if (_rotateCount > 0)
			{
				_rotateCount--;
				
				_yaw += _rotateDelta.x; 
				var resPitch = _pitch + _rotateDelta.y;

				_pitch = resPitch;
			}
			else
			{
				_yaw = _neededYaw;
				_pitch = _neededPitch;
				
				_isRotaion = false;
			}
		}

		private void FocusOn(Vector3 position, float time)
		{
			if (_child == null)
			{
				return;
			}
			
			_isRotaion = true;
			
			var neededRotation = Quaternion.LookRotation((position - _child.position).normalized, _child.up);
			
			var euler = neededRotation.eulerAngles;
			
			// Maps Unity's 0 to 360 x angle onto this class's pitch sign, e.g. x 30 gives -30 and
			// x 330 gives 30.
			_neededPitch = euler.x <= 180 ? -euler.x : 360 - euler.x;
			_neededYaw = euler.y;

			var deltaPitch = _neededPitch - _pitch;
			var deltaYaw = _neededYaw - _yaw;

			// Takes the short way round, e.g. a target of 350 from 10 gives 340, which becomes
			// -20.
			if (Math.Abs(deltaYaw) > 180)
			{
				deltaYaw = (Math.Abs(deltaYaw) - 360) * Math.Sign(deltaYaw);
			}
			
			var scale = 1;
			// time is in seconds; e.g. a 0.02 fixed step over 0.5 seconds gives step 0.04 and 25
			// frames.
			var step = (Time.fixedUnscaledDeltaTime * scale) / time;
			deltaPitch *= step;
			deltaYaw *= step;
			
			_rotateCount = (int)(1 / step);
			_rotateDelta = new Vector2(deltaYaw, deltaPitch);
		}
		
		private IEnumerator DoFocusOn(Vector3 position, float time)
		{
			var yaw = _yaw;
			var pitch = _pitch;
			var neededRotation = Quaternion.LookRotation((position - _child.position).normalized, _child.up);
			
			var euler = neededRotation.eulerAngles;
			_neededPitch = -euler.x;
			_neededYaw = euler.y;
			
			var scale = 1;
			var step = (Time.deltaTime * scale) / time;
			var framesCount = (int) (1 / step);
			var deltaPitch = (_neededPitch - pitch) * step;
			var deltaYaw = _neededYaw - yaw;
			if (deltaYaw > 180)
			{
				deltaYaw = _neededYaw - yaw - 360;
			}

			deltaYaw *= step;
			while (framesCount > 0)
			{
				framesCount--;
				var resPitch = _pitch + deltaPitch;
				_pitch = resPitch;
				_yaw += deltaYaw;
				yield return null;
			}

			_pitch = _neededPitch;
			_yaw = _neededYaw;
		}
		
		public void EnterLadder(GameObject obj)
		{
			if (_touchLadder == true)
			{
				return;
			}
			
			_usedLadder.Add(obj);
			_touchLadder = true;
		}

		public void ExitLadder(GameObject obj)
		{
			if (_touchLadder == false)
			{
				return;
			}

			// Removing a ladder that was never recorded leaves the count at one, so the player
			// still counts as touching the recorded ladder.
			_usedLadder.Remove(obj);
			
			if (_usedLadder.Count == 0)
			{
				_touchLadder = false;
			}
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			_hasFocus = hasFocus;
		}
	}
}
