/*
 * Shows a screen object for a set time, then runs a callback. ShowVideo starts the Play coroutine,
 * which turns the screen on, waits, turns it off and calls back.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Other
{
    /// <summary>
    /// Full-screen clip shown before a scene loads; the callback runs when it has played.
    /// </summary>
    public class MyVideoPlayer : MonoBehaviour
    {
        [SerializeField] private GameObject _screen;
        [SerializeField] private float _duration;

        public void ShowVideo(Action onComplete)
        {
            // The object is activated first because Unity cannot start a coroutine on an inactive
            // object.
            gameObject.SetActive(true);
            StartCoroutine(Play(onComplete));
        }

        private IEnumerator Play(Action onComplete)
        {
            SetScreen(true);
            // A zero or negative duration skips the wait, so the callback runs in the same frame.
            if (_duration > 0f)
            {
                yield return new WaitForSeconds(_duration);
            }

            SetScreen(false);
            onComplete?.Invoke();
        }

        private void SetScreen(bool show)
        {
            if (_screen != null)
            {
                _screen.SetActive(show);
            }
        }
    }
}
