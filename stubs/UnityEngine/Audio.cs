// Stand-in for the Unity engine's audio (AudioSource, AudioClip, AudioMixer): they keep their state, count play time on the frame driver and play nothing, written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField]
        private float m_Length = 1f;

        // Stand-in only: a clip of a given name and length.
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, m_Length = length };

        public float length => m_Length;
    }

    // Playing lasts the clip's length on the frame driver (for ever when looping); one-shots are recorded.
    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private float m_Pitch = 1f;
        [SerializeField]
        private bool m_Loop;
        [SerializeField]
        private bool m_Mute;
        private bool _playing;
        private bool _paused;
        private float _startedAt;
        private float _pausedAt;
        private readonly List<AudioClip> _oneShots = new List<AudioClip>();

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }

        // Stand-in only: the clips given to PlayOneShot, in order.
        public IReadOnlyList<AudioClip> PlayedOneShots => _oneShots;

        private float Elapsed => ((_paused ? _pausedAt : Time.time) - _startedAt) * Mathf.Abs(m_Pitch);

        public bool isPlaying => _playing && !_paused && isActiveAndEnabled && (m_Loop || (m_Clip != null && Elapsed < m_Clip.length));

        public float time
        {
            get => !_playing || m_Clip == null || m_Clip.length <= 0f ? 0f : m_Loop ? Elapsed % m_Clip.length : Mathf.Min(Elapsed, m_Clip.length);
            set => _startedAt = Time.time - value / Mathf.Max(0.0001f, Mathf.Abs(m_Pitch));
        }

        public void Play()
        {
            _playing = true;
            _paused = false;
            _startedAt = Time.time;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        public void Pause()
        {
            if (_playing && !_paused)
            {
                _paused = true;
                _pausedAt = Time.time;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _paused = false;
                _startedAt += Time.time - _pausedAt;
            }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
            {
                _oneShots.Add(clip);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    // Exposed parameters are plain named values; a name never set is not found, as an unexposed one.
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
        public bool ClearFloat(string name) => _parameters.Remove(name);
    }
}
