/*
 * Base for windows whose show and hide are played by an Animator. Show activates the object and
 * fires the "Show" trigger. Hide fires "Hide", waits for the length of the matching clip in a
 * coroutine, then calls the stored completion callback. Without an Animator, Hide completes at
 * once.
 */
using System;
using System.Collections;
using Acme.Gui.Abstractions;
using UnityEngine;

namespace Survival.Views.UIView
{
    /// <summary>
    /// For windows with animation show-hide.
    /// </summary>
    public abstract class AnimationWindowPrefab : AbstractWindowPrefab
    {
        [SerializeField] private Animator _windowAnimator;
        private Action _onComplete;
        private float _endHideTime;

        public override void Show(Action listen)
        {
            try
            {
                if (gameObject != null)
                {
                    gameObject.SetActive(true);
                }
                if (_windowAnimator != null)
                {
                    _windowAnimator.SetTrigger("Show");
                }
                if (listen != null)
                {
                    // listen runs right after the trigger is set, not after the show animation
                    // ends.
                    listen();
                }
            }
            catch(Exception ex)
            {
                // The error is logged and then rethrown, so the caller still sees it.
                Debug.LogError(ex);
                throw;
            }
        }

        public override void Hide(Action onComplete)
        {
            try
            {
                // Kept in a field because it runs later from OnEndHide. A second Hide before the
                // wait ends replaces it, so both waits end by calling the newer callback.
                _onComplete = onComplete;
                if (_windowAnimator != null)
                {
                    // Read before the trigger so the wait matches the length of the hide clip.
                    _endHideTime = GetTime("Hide");
                    _windowAnimator.SetTrigger("Hide");
                    StartCoroutine(OnWaitAnimationEndHide());
                }
                else
                {
                    OnEndHide();
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                throw;
            }
        }

        private float GetTime(string animation)
        {
            var clips = _windowAnimator.runtimeAnimatorController.animationClips;
            for (int i = 0; i < clips.Length; i++)
            {
                // Clip names are matched case-insensitively as substrings, and the first match
                // wins. For example, a clip named WindowHide answers for "Hide".
                if (clips[i].name.ToLower().Contains(animation.ToLower()))
                {
                    return clips[i].length;
                }
            }
            // Falls back to one second when no clip name contains the text.
            return 1f;
        }

        private IEnumerator OnWaitAnimationEndHide()
        {
            yield return new WaitForSeconds(_endHideTime);
            OnEndHide();
        }

        private void OnEndHide()
        {
            // The base window's close callback is cleared before the completion callback runs.
            _onCloseThisWindow = null;
            if (_onComplete != null)
            {
                _onComplete();
            }
        }
    }
}
