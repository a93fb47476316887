// Stand-in for the Unity engine's PlayableDirector (UnityEngine.Playables): it plays an asset over its duration on the frame driver, animates nothing and raises stopped at the end, written for this project.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    // The engine's director is a native Behaviour; here it counts its time in a script's Update.
    public class PlayableDirector : MonoBehaviour
    {
        public PlayableAsset playableAsset { get; set; }
        public double time { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0;
        public PlayState state { get; private set; }

        public event Action<PlayableDirector> stopped;

        public void Play(PlayableAsset asset)
        {
            playableAsset = asset;
            time = 0;
            state = PlayState.Playing;
        }

        public void Stop()
        {
            state = PlayState.Paused;
            stopped?.Invoke(this);
        }

        private void Update()
        {
            if (state != PlayState.Playing)
            {
                return;
            }

            time = Math.Min(time + Time.deltaTime, duration);
            if (time >= duration)
            {
                Stop();
            }
        }
    }
}
