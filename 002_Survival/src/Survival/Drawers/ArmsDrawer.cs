/*
 * Shows the first-person arms and the held tool, and drives their animations. Start instantiates
 * one hidden mesh per ArmsData entry and records its clip names. Draw activates the matching mesh
 * and plays its draw clip; Use and UseWeapon play the use clip, set the static Delay and start
 * CompleteAction, which waits and then runs the caller's callback. _nextTime blocks UseWeapon
 * until the previous delay has passed, and Reload broadcasts each Delay. Disable cancels pending
 * callbacks and hides the current mesh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Survival.Activities;
using Survival.Components.Tags;
using Survival.Models;
using Things.Enums;
using UnityEngine;
using Zenject;

namespace Survival.Drawers
{
    public class ArmsDrawer : MonoBehaviour
    {
        [SerializeField] private Animation _animator;
        [SerializeField] private GameObject _arms, _boatArms;
        /// <summary>
        /// Static event raised by CompleteAction with the Delay of the action being started.
        /// </summary>
        public static Action<float> Reload;
        /// <summary>
        /// Earliest Time.time at which UseWeapon will play another attack.
        /// </summary>
        private float _nextTime;
        [SerializeField] private Transform _parent;
        private readonly List<ToolsSettings> _tools = new List<ToolsSettings>();
        
#pragma warning disable 649
        [Inject] private ArmsData _db;
#pragma warning restore 649

        private ToolsSettings _current;
        public bool IsDrawing { get; private set; }
        [Inject] private DiContainer _di;
        /// <summary>
        /// Static, so the last computed delay and animation flag are shared by every ArmsDrawer.
        /// </summary>
        public static float Delay { get; private set; }
        public static bool IsAnimate { get; private set; }

        /// <summary>
        /// Null when no tool is current.
        /// </summary>
        public GameObject Current => _current == null ? null : _current.ObjectMesh;

        private void Start()
        {
            IsDrawing = false;

            foreach (var tool in _db.List)
            {
                // Each tool mesh is parented under _parent keeping its local transform, and stays
                // inactive until drawn.
                var instance = Instantiate(tool.MeshObject, _parent, false);
                instance.SetActive(false);
                var toolsSetting = new ToolsSettings()
                {
                    Name = tool.Name,
                    ObjectMesh = instance, 
                    Draw = tool.Draw, 
                    Use = tool.Use, 
                    DelayDamage = tool.DelayDamage
                };
                _tools.Add(toolsSetting);
            }

            _animator.Play("Idle");
        }

        public void ShowBoatArms(bool show)
        {
            _arms.SetActive(!show);
            _boatArms.SetActive(show);
        }

        public void Disable()
        {
            IsDrawing = false;
            IsAnimate = false;
            // Stopping coroutines here cancels any CompleteAction still waiting, so its callbacks
            // never run.
            StopAllCoroutines();
            if (_animator != null)
                _animator.Play("Idle");
            if (_current == null) return;
            if (_current.ObjectMesh == null) return;
            _current.ObjectMesh.SetActive(false);
            _current = null;
        }

        public void Draw(string uid)
        {
            Draw(ThingUse.None, uid);
        }
        
        /// <summary>
        /// Returns at once while a tool is already drawn; the use argument is not read. The last
        /// tool whose Name equals uid becomes current, and if none matches any earlier _current is
        /// kept and drawn. Delay is twice the draw clip length over its speed: a 0.5 s clip at
        /// speed 1 gives 1 s.
        /// </summary>
        public void Draw(ThingUse use,string uid)
        {
            if (IsDrawing) return;
            foreach (var tool in _tools)
            {
                if (tool.Name == uid)
                {
                    _current = tool;
                }
            }

            if (_current == null)
                return;

            _current.ObjectMesh.SetActive(true);
            IsDrawing = true;
            _animator.Play(_current.Draw);
            Delay = _animator[_current.Draw].length * 2 / _animator[_current.Draw].speed;
        }

        /// <summary>
        /// Returns false when nothing is current. For a fishing rod, Delay is twice the clip length
        /// over its speed, and the callback fires after half the clip length with the mesh kept
        /// visible. Other uses wait DelayDamage and then hide the mesh, except Hook and MetalHook.
        /// Example: DelayDamage 0.4 at speed 2 gives Delay 0.2, while the wait stays 0.4 s.
        /// </summary>
        public bool Use(ThingUse use, Action action, Action actionStart = null)
        {
            if (_current == null)
                return false;
            _animator.Play(_current.Use);
            var disable = use != ThingUse.Hook && use != ThingUse.MetalHook;

            if (use == ThingUse.FishingRod)
            {
                Delay = _animator[_current.Use].length * 2 / _animator[_current.Use].speed;
                StartCoroutine(CompleteAction(action, _animator[_current.Use].length / 2, true, actionStart)); 
            }
            else
            {
                Delay = _current.DelayDamage / _animator[_current.Use].speed;
                StartCoroutine(CompleteAction(action, _current.DelayDamage, disable, actionStart));
            }

            _nextTime = Time.time + Delay;
            return true;
        }

        /// <summary>
        /// When nothing is current, the tool named uid is selected and drawn before the attack is
        /// attempted.
        /// </summary>
        public void UseWeapon(string uid, Action action, Action actionStart = null)
        {
            if (Time.time < _nextTime)
            {
                return;
            }

            if (_current == null)
            {
                foreach (var tool in _tools)
                {
                    if (tool.Name == uid)
                    {
                        _current = tool;
                    }
                }
                Draw(uid);
            }

            UseWeapon(action, actionStart);
        }

        public void UseWeapon(Action action, Action actionStart)
        {
            if (Time.time < _nextTime)
            {
                return;
            }

            if (_current == null)
            {
                return;
            }
            var use = _current.Use;
            // Any tool whose name contains "Hook" plays the "Attack_Tools" clip instead of its own
            // use clip.
            if (_current.Name.Contains("Hook"))
            {
                use = "Attack_Tools";
            }

            _animator.Play(use);
            Delay = _animator[use].length / _animator[use].speed;
            _nextTime = Time.time + Delay;
            StartCoroutine(CompleteAction(action, _current.DelayDamage, true, actionStart));
        }

        /// <summary>
        /// Does nothing unless a tool is drawn. IsAnimate stays true from the start callback until
        /// the main callback has run, and enabled decides whether the mesh is shown afterwards.
        /// </summary>
        private IEnumerator CompleteAction(Action action, float timeBefore, bool enabled, Action actionStart)
        {
            if (IsDrawing)
            {
                IsAnimate = true;
                actionStart?.Invoke();
                Reload?.Invoke(Delay);
                yield return new WaitForSeconds(timeBefore);
                if (_current != null)
                    _current.ObjectMesh.SetActive(enabled);
                action?.Invoke();
                IsAnimate = false;
            }
        }

        public LongrangeShooter GetShooter()
        {
            if (_current == null) return null;
            var shooter = Current.GetComponent<LongrangeShooter>();
            // The shooter on the current mesh receives container injection on every call.
            _di.Inject(shooter);
            return shooter;
        }
    }
}
