// Stand-in for the Unity engine's animation (Animator, Animation, clips) and particle systems: they keep their state, count time on the frame driver and move or draw nothing, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8
    }

    // A clip holds a name and a length (0 for a blank clip); it animates nothing.
    public class AnimationClip : Object
    {
        [SerializeField]
        private float m_Length;

        public AnimationClip()
        {
        }

        // Stand-in only: a clip of a given name and length.
        public AnimationClip(string name, float length)
        {
            this.name = name;
            m_Length = length;
        }

        /// <summary>
        /// Settable here and clamped at zero, so setting -2 gives 0; in Unity a clip's length is
        /// read-only.
        /// </summary>
        public float length { get => m_Length; set => m_Length = Mathf.Max(0f, value); }
        public WrapMode wrapMode { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];

        public void AddEvent(AnimationEvent evt) => events = events.Append(evt).ToArray();
        public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
    }

    // An event of a clip: the method sent to the animated object's scripts at that time of the clip.
    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        [SerializeField]
        private AnimationClip[] m_Clips = new AnimationClip[0];

        public AnimationClip[] animationClips { get => m_Clips; set => m_Clips = value ?? new AnimationClip[0]; }
    }

    public struct AnimatorStateInfo
    {
        internal string Name;
        internal float Length;
        internal float Elapsed;
        internal float Speed;

        public int shortNameHash => Animator.StringToHash(Name ?? string.Empty);
        public int fullPathHash => Animator.StringToHash("Base Layer." + Name);
        public float length => Length;
        public float speed => Speed;

        // Clip lengths played since the state began; a blank (zero-length) state counts as played through.
        public float normalizedTime => Length > 0f ? Elapsed / Length : 1f;

        public bool IsName(string name) => name == Name || name == "Base Layer." + Name;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    // Parameters are plain values (a trigger stays set until reset); Play records the state and when it began,
    // and the state's length comes from the controller's clip of the same name. A trigger named after a clip
    // of the controller plays that clip, whose events are sent to the object's scripts at their times; an int
    // set to n plays the clip named after the int and n ("Action3") in the same way.
    public class Animator : Behaviour
    {
        private static readonly List<Animator> _withEvents = new List<Animator>();
        private readonly List<(float Due, string Function)> _events = new List<(float, string)>();
        private static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
        private string _state;
        private float _stateStart;
        private float _elapsedBefore;

        [SerializeField]
        private RuntimeAnimatorController m_Controller = new RuntimeAnimatorController();
        [SerializeField]
        private float m_Speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public bool applyRootMotion { get; set; }

        public float speed
        {
            get => m_Speed;
            set
            {
                _elapsedBefore = Elapsed;
                _stateStart = Time.time;
                m_Speed = value;
            }
        }

        private float Elapsed => _elapsedBefore + (Time.time - _stateStart) * m_Speed;

        // Stand-in only: the triggers set and not reset, by name.
        public IEnumerable<string> SetTriggers => _triggers.Select(h => _names.TryGetValue(h, out string n) ? n : h.ToString());

        // CRC-32 of the name, so a name always gives the same hash.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            int hash = (int)(crc ^ 0xFFFFFFFFu);
            lock (_names)
            {
                _names[hash] = name;
            }
            return hash;
        }

        private T Get<T>(int id) => _parameters.TryGetValue(id, out object v) && v is T t ? t : default(T);

        public void SetBool(string name, bool value) => _parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => _parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => _triggers.Contains(id) || Get<bool>(id);
        public void SetFloat(string name, float value) => _parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => _parameters[id] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value)
        {
            _parameters[id] = value;
            AnimationClip clip = _names.TryGetValue(id, out string n) ? Clip(n + value) : null;
            if (clip != null)
            {
                PlayClip(clip);
            }
        }
        public int GetInteger(string name) => Get<int>(StringToHash(name));
        public void SetTrigger(string name)
        {
            _triggers.Add(StringToHash(name));
            AnimationClip clip = Clip(name);
            if (clip == null || clip.events.Length == 0)
            {
                return;
            }
            PlayClip(clip);
        }

        // Plays a clip of the controller; its events are sent at their times in the clip, which stands while the speed is 0.
        private void PlayClip(AnimationClip clip)
        {
            Play(clip.name);
            _events.Clear();
            _events.AddRange(clip.events.Select(e => (e.time, e.functionName)));
            if (!_withEvents.Contains(this))
            {
                _withEvents.Add(this);
            }
        }

        // The frame driver sends the clips' events that are due.
        internal static void SendEvents()
        {
            foreach (Animator animator in _withEvents.ToArray())
            {
                if (animator == null || animator._events.Count == 0)
                {
                    _withEvents.Remove(animator);
                    continue;
                }
                if (!animator.isActiveAndEnabled)
                {
                    continue;
                }
                foreach ((float Due, string Function) evt in animator._events.Where(e => e.Due <= animator.Elapsed).ToArray())
                {
                    animator._events.Remove(evt);
                    foreach (MonoBehaviour mb in animator.GetComponents<MonoBehaviour>())
                    {
                        Internal.Messages.SendByName(mb, evt.Function, null);
                    }
                }
            }
        }

        public void SetTrigger(int id) => _triggers.Add(id);
        public void ResetTrigger(string name) => _triggers.Remove(StringToHash(name));
        public void ResetTrigger(int id) => _triggers.Remove(id);

        /// <summary>
        /// The layer argument is ignored here, unlike Unity, which plays the state on the given
        /// layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _state = stateName != null && stateName.StartsWith("Base Layer.") ? stateName.Substring(11) : stateName;
            _stateStart = Time.time;
            AnimationClip clip = Clip(_state);
            _elapsedBefore = float.IsNegativeInfinity(normalizedTime) || clip == null ? 0f : normalizedTime * clip.length;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(_names.TryGetValue(stateNameHash, out string n) ? n : stateNameHash.ToString(), layer, normalizedTime);
        }

        /// <summary>
        /// Switches to the state at once and ignores normalizedTransitionDuration and layer,
        /// whereas Unity blends from the current state over that duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1) => Play(stateName, layer);

        private AnimationClip Clip(string stateName)
        {
            return m_Controller == null || stateName == null ? null : m_Controller.animationClips.FirstOrDefault(c => c != null && c.name == stateName);
        }

        /// <summary>
        /// layerIndex is ignored: any layer index reports the one recorded state, where Unity gives
        /// each layer its own state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimationClip clip = Clip(_state);
            return new AnimatorStateInfo { Name = _state ?? string.Empty, Length = clip != null ? clip.length : 0f, Elapsed = Elapsed, Speed = m_Speed };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = Clip(_state);
            return clip != null ? new[] { new AnimatorClipInfo { clip = clip, weight = 1f } } : new AnimatorClipInfo[0];
        }

        public void Rebind()
        {
            _parameters.Clear();
            _triggers.Clear();
            _state = null;
            _stateStart = Time.time;
            _elapsedBefore = 0f;
        }
    }

    public sealed class AnimationState
    {
        internal float StartedAt;
        internal bool Playing;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get; set; }
        public float length => clip.length;

        public float time
        {
            get => Playing ? (Time.time - StartedAt) * speed : 0f;
            set => StartedAt = Time.time - value / (speed == 0f ? 1f : speed);
        }

        internal bool IsPlaying => Playing && (clip.isLooping || time < length);
    }

    // A state asked for by a name with no clip gets a blank clip (a missing-art placeholder), so callers run on.
    public sealed class Animation : Behaviour
    {
        [SerializeField]
        private AnimationClip m_Clip;
        [SerializeField]
        private List<AnimationClip> m_Clips = new List<AnimationClip>();
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get => m_Clip; set => m_Clip = value; }
        public bool isPlaying => _states.Values.Any(s => s.IsPlaying);

        /// <summary>
        /// Unity gives null for a name with no state; here only a null name gives null, and any
        /// other unknown name gets a state of its own.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (name != null && !_states.TryGetValue(name, out s))
                {
                    AnimationClip c = m_Clips.Concat(new[] { m_Clip }).FirstOrDefault(x => x != null && x.name == name);
                    _states[name] = new AnimationState(name, c ?? new AnimationClip(name, 0f));
                }
                return name == null ? null : _states[name];
            }
        }

        public bool IsPlaying(string name) => _states.TryGetValue(name, out AnimationState s) && s.IsPlaying;

        public bool Play() => m_Clip != null && Play(m_Clip.name);

        /// <summary>
        /// Returns true even for a name with no clip, whereas Unity returns false when the
        /// animation cannot be played.
        /// </summary>
        public bool Play(string animation)
        {
            Stop();
            AnimationState s = this[animation];
            s.Playing = true;
            s.enabled = true;
            s.StartedAt = Time.time;
            return true;
        }

        /// <summary>
        /// Plays at once and ignores fadeLength, whereas Unity fades the new animation in over that
        /// time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);

        public void Stop()
        {
            foreach (AnimationState s in _states.Values)
            {
                s.Playing = false;
                s.enabled = false;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Clips.Add(clip);
            _states[newName] = new AnimationState(newName, clip);
        }
    }

    // Counts play time against its duration; it simulates and draws nothing.
    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private float m_Duration = 5f;
        [SerializeField]
        private bool m_Loop = true;
        private bool _playing;
        private float _startedAt;

        public struct MainModule
        {
            private readonly ParticleSystem _ps;

            internal MainModule(ParticleSystem ps) => _ps = ps;

            public float duration { get => _ps.m_Duration; set => _ps.m_Duration = value; }
            public bool loop { get => _ps.m_Loop; set => _ps.m_Loop = value; }
        }

        public MainModule main => new MainModule(this);
        public float time => _playing ? Time.time - _startedAt : 0f;
        public bool isPlaying => _playing && (m_Loop || time < m_Duration);
        public bool isStopped => !isPlaying;

        private IEnumerable<ParticleSystem> WithChildren(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in WithChildren(withChildren))
            {
                ps._playing = true;
                ps._startedAt = Time.time;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in WithChildren(withChildren))
            {
                ps._playing = false;
            }
        }
    }
}
