/*
 * Shows and animates the hint box for a tap, then hides it after five seconds or when the mouse is
 * pressed. Show picks the child HintStatusObject whose array index equals the direction's enum
 * value, fills it from localization, moves the view to the point and starts Begin. Begin resizes
 * the box after layout and raises the animator flag. Wait then starts Close, which lowers the flag
 * and calls the close action given to Show.
 */
using System;
using System.Collections;
using Survival.Views.HintStatus;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Survival.Views.HintStatus
{
    public class HintStatusView : SlidingWindowPrefab
    {
        [SerializeField] private HintStatusObject[] _hints;

        [Inject] private Acme.Localization.Controllers.LocalizationManager _localization;
        
        private Animator _animator;
        private Action _close;
        
        private int _direction;

        public void Show(Vector3 point, string uid, HintStatusManager.HintDirection direction, Action close, HintType type)
        {
            var rect = GetComponent<RectTransform>();
            rect.offsetMax = new Vector2(0, 0);
            rect.offsetMin = new Vector2(0, 0);

            _direction = (int)direction;
            // With Under=0, Above=1, Left=2 and Right=3, _hints must be ordered that way, and only
            // the chosen child stays active.
            for (var i = 0; i < _hints.Length; i++)
                if(_hints[i] != null)
                    _hints[i].gameObject.SetActive(_direction == i);

            transform.SetAsLastSibling();

            // Stops the previous hint's coroutines so its pending Wait or Close cannot fire the
            // new hint's close action.
            Reset();

            _close = close;

            var header = string.Empty;
            var text = string.Empty;
            
            switch (type)
            {
	            case HintType.Status:
		            // A missing Status key is logged and the hint shows empty texts instead of
		            // throwing; the Item lookups below are not wrapped.
		            try
		            {
			            header = _localization.Get("Hint.Header", uid);
			            text = _localization.Get("Hint.Text", uid);
		            }
		            catch (Exception e)
		            {
			            Debug.LogErrorFormat("[{0}]|\n" +
			                                 "Localization problem in {1} prefab!\n" +
			                                 "Maybe {2}.{4} does not exist\n\tor {3}.{4} does not exist\n\n{5}",
				            this.GetType(), name, uid, uid, uid, e.Message);
		            }
		            break;
	            case HintType.Item:
		            header = _localization.Get(uid, "Name");
		            text = _localization.Get(uid, "Description");
		            break;
	            default:
		            throw new ArgumentOutOfRangeException("type", type, null);
            }
            
            _hints[_direction].SetTexts(header, text);
            transform.position = point;

            StartCoroutine(Begin());
        }

        private void Reset()
        {
            StopAllCoroutines();
            GetAnimator();
            _animator.Play("Idle");
        }

        private IEnumerator Begin()
        {
            // Waiting until the end of the frame lets layout size the new text before Resize
            // measures it.
            yield return new WaitForEndOfFrame();

            Resize();
            GetAnimator();
            _animator.SetBool("visible", true);
            _isWait = true;
            StartCoroutine(Wait());
            yield return null;
        }

        private void Resize()
        {
            _hints[_direction].Resize();
        }

        private IEnumerator Wait()
        {
            yield return new WaitForSeconds(5);
            StartCoroutine(Close());
        }

        private IEnumerator Close()
        {
            _isWait = false;
            GetAnimator();
            _animator.SetBool("visible", false);

            // The delay is the length of whatever state layer 0 is in when the flag drops, and the
            // close action runs after it.
            var length = _animator.GetCurrentAnimatorStateInfo(0).length;

            yield return new WaitForSeconds(length);

            _close();
        }

        private void GetAnimator()
        {
            _animator = _hints[_direction].GetAnimator();
        }

        private bool _isWait = false;
        private void Update()
        {
            if (!_isWait) return;
            // This only applies while the hint is waiting: a held left mouse button cancels the
            // timer and starts closing early.
            if (Input.GetMouseButton(0))
            {
                StopAllCoroutines();
                StartCoroutine(Close());
            }
        }

        public enum HintType
        {
            Status,
            Item
        }
    }
}
