/*
 * Draws the shared highlight frame and pointing-hand cursor over one target transform. Select
 * anchors this object beside the target, sizes either the circle or the square frame from the
 * target's RectTransform, and activates it. OnEnable then runs a two-frame coroutine that chooses
 * the hand side and feeds a direction to the Animator before making the canvas group visible.
 * FixedUpdate keeps the object on the target's position while a target is set, and Deselect hides
 * it and resets the alpha to zero for the next show.
 */
using System.Collections;
using InteractableInterface.Models;
using UnityEngine;
using UnityEngine.UI;


namespace InteractableInterface.StandartView
{
    public class InteractableSelecter : MonoBehaviour
	{
        /// <summary>
        /// Animator parameter ids are hashed once and shared by every instance: X and Y receive the
        /// direction vector and Left the hand side.
        /// </summary>
        private static readonly int _xHash = Animator.StringToHash("X");
        private static readonly int _yHash = Animator.StringToHash("Y");
        private static readonly int _leftHash = Animator.StringToHash("Left");

        private Vector3 _current;
        /// <summary>
        /// Last direction vector sent to the Animator's X and Y parameters.
        /// </summary>
        private Vector3 _clampedVect;
        /// <summary>
        /// Screen centre in pixels, captured once in Start; _center keeps only its x for the
        /// left/right test.
        /// </summary>
        private Vector3 _centerVect;
        private float _center;

        private Transform _objectTransform;

        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _left;
        [SerializeField] private GameObject _right;
        [SerializeField] private CanvasGroup _canvas;
        [SerializeField] private GameObject _shadow;
        [SerializeField] private GameObject _forMagnify;
        [SerializeField] private GameObject _circleObject;
        [SerializeField] private GameObject _squareObject;
        [SerializeField] private GameObject _bigBlackSquare;
        [SerializeField] private GameObject[] _smallOrangeSquares;

        /// <summary>
        /// Stored by Select and read later, when the cursor coroutine runs HandAnimationStart.
        /// </summary>
        private InteractableHandForcedDirection _direction;

		/// <summary>
		/// Toggles the Image component on each direct child only. Grandchildren and children
		/// without an Image are untouched, and the GameObjects stay active.
		/// </summary>
		public virtual void SetVisible(bool on)
		{
            for (int i = 0; i < transform.childCount; i++)
			{
				var image = transform.GetChild(i).GetComponent<Image>();
				if(image)
					image.enabled = on;
			}
		}

		private void Start()
        {
            _centerVect = new Vector3(Screen.width / 2.0f, Screen.height / 2.0f);
            _center = _centerVect.x;
        }

        public virtual void Select(Transform objectTransform, InteractableViewType type, InteractableHandForcedDirection direction, bool withShadow, bool parentUp)
        {
            // Does nothing at all, not even storing the target, when the magnifier object is
            // unassigned.
            if (_forMagnify == null)
                return;
            _direction = direction;

            _objectTransform = objectTransform;
            // Anchoring must come before SetShadow, which reparents the shadow to whichever parent
            // this step chose.
            AnchorToObject(objectTransform, parentUp);
            SetShadow(withShadow);
			gameObject.SetActive(true);

			// The selecter's own x scale converts the target's size into local units; both axes
			// are divided by it.
			float scale = transform.localScale.x;
            if (type == InteractableViewType.Circle)
            {
                var size = objectTransform.GetComponent<RectTransform>().sizeDelta;
                // Example: a 256 by 128 target at scale 1 gives a magnifier scale of 2 by 1.
                _forMagnify.transform.localScale = new Vector2(size.x / 128 / scale, size.y / 128 / scale);
            }
            else
            {
                _forMagnify.transform.localScale = new Vector2(1, 1);
                var size = objectTransform.GetComponent<RectTransform>().sizeDelta;
                // Square frames grow by 3 units per axis before scaling. A 100 by 100 target at
                // scale 1 makes each small square 103 by 103 and the big square 141.625 by
                // 141.625.
                size.x += 3;
                size.y += 3;
                for (int i = 0; i < _smallOrangeSquares.Length; i++)
                {
                    var rect = _smallOrangeSquares[i].GetComponent<RectTransform>();
                    rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x / scale);
                    rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y / scale);
                }
                var bigOrange = _bigBlackSquare.GetComponent<RectTransform>();
                bigOrange.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (size.x / scale) * 1.375f);
                bigOrange.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (size.y / scale) * 1.375f);
            }
            _circleObject.SetActive(type == InteractableViewType.Circle);
			_squareObject.SetActive(type == InteractableViewType.Square);
        }

        private void SetShadow(bool withShadow)
        {
            _shadow.SetActive(withShadow);
            if(!withShadow)
                return;
            // Moved under the selecter's parent and given the target's local position, so it sits
            // over the target as a sibling.
            _shadow.transform.parent = transform.parent;
            _shadow.transform.localPosition = _objectTransform.transform.localPosition;
        }

        public void Deselect()
        {
            // Unity's null check returns early once this component has been destroyed.
            if (this == null || gameObject == null)
            {
                return;
            }

            gameObject.SetActive(false);
            // Zero alpha keeps the next activation invisible until CalculateCursorPoint raises it.
            _canvas.alpha = 0;
        }

        private void AnchorToObject(Transform objectTransform, bool parentUp)
        {
            // With parentUp the selecter goes one level higher, under the target's grandparent;
            // SetAsLastSibling draws it above its siblings.
            transform.parent = !parentUp ? objectTransform.parent : objectTransform.parent.parent;
            transform.SetAsLastSibling();
            transform.position = objectTransform.position;
        }
        
        /// <summary>
        /// Waits a frame so the anchored position settles, and stops if the target was cleared. It
        /// then sets the hand direction and waits one more frame, so the Animator applies it before
        /// alpha 1 reveals the cursor.
        /// </summary>
        private IEnumerator CalculateCursorPoint()
        {
            yield return 0;
            if(_objectTransform == null)
                yield break;
            HandAnimationStart();
            yield return 0;
            _canvas.alpha = 1;
        }

        /// <summary>
        /// Without a forced direction, the hand side comes from the target's x against the screen
        /// centre, and the Animator gets the unit vector from the target to that centre. Example:
        /// centre (960, 540) and target (1460, 540) give isLeft true, X = -1 and Y = 0.
        /// </summary>
        protected virtual void HandAnimationStart()
        {
            if(_direction != InteractableHandForcedDirection.None)
                SetForcedDirection();
            else
            {
                var isLeft = ScreenLeftOrRight(_objectTransform.position);
                if (isLeft)
                {
                    _left.SetActive(true);
                    _right.SetActive(false);
                }
                else
                {
                    _left.SetActive(false);
                    _right.SetActive(true);
                }
                _animator.SetBool(_leftHash, isLeft);
                _clampedVect = (_centerVect - _objectTransform.position).normalized;

                _animator.SetFloat(_xHash, _clampedVect.x);
                _animator.SetFloat(_yHash, _clampedVect.y);
            }
        }

        /// <summary>
        /// Left and Right fix the side. Up, Down and FromParentCenter choose left when the local x
        /// exceeds half the parent's width, for example 500 against a width of 800.
        /// </summary>
        private void SetForcedDirection()
        {
            var isLeft = false;
            var parentRect = transform.parent.GetComponent<RectTransform>();
            var center = parentRect.sizeDelta.x / 2;
            switch (_direction)
            {
                case InteractableHandForcedDirection.Left:
                    isLeft = true;
                    break;
                case InteractableHandForcedDirection.Right:
                    isLeft = false;
                    break;
                case InteractableHandForcedDirection.Up:
                case InteractableHandForcedDirection.Down:
                case InteractableHandForcedDirection.FromParentCenter:
                    isLeft = transform.localPosition.x > center;
                    break;
            }

            if (isLeft)
            {
                _left.SetActive(true);
                _right.SetActive(false);
            }
            else
            {
                _left.SetActive(false);
                _right.SetActive(true);
            }
            _animator.SetBool(_leftHash, isLeft);

            switch (_direction)
            {
                case InteractableHandForcedDirection.Left:
                    _clampedVect = Vector3.left;
                    break;
                case InteractableHandForcedDirection.Right:
                    _clampedVect = Vector3.right;
                    break;
                case InteractableHandForcedDirection.Up:
                    _clampedVect = Vector3.up;
                    break;
                case InteractableHandForcedDirection.Down:
                    _clampedVect = Vector3.down;
                    break;
                // Normalised offset from this object's local position to the parent's centre.
                case InteractableHandForcedDirection.FromParentCenter:
                    _clampedVect = (new Vector3(parentRect.sizeDelta.x / 2, parentRect.sizeDelta.y / 2) - transform.localPosition).normalized;
                    break;
            }
            _animator.SetFloat(_xHash, _clampedVect.x);
            // Y is negated here, unlike in HandAnimationStart.
            _animator.SetFloat(_yHash, -_clampedVect.y);
        }

        /// <summary>
        /// True when the point lies right of the screen centre; HandAnimationStart uses this value
        /// as isLeft.
        /// </summary>
        private bool ScreenLeftOrRight(Vector3 point)
        {
            return _center < point.x ? true : false;
        }

        /// <summary>
        /// Skipped until Select has given a target. After that, every activation restarts the
        /// cursor coroutine; InteractableView triggers this by switching the object off and on.
        /// </summary>
        private void OnEnable()
        {
            if (_objectTransform == null)
            {
                return;
            }

            transform.SetAsLastSibling();
            StartCoroutine(CalculateCursorPoint());
        }

        /// <summary>
        /// Follows a moving target every physics step, at the same world position AnchorToObject
        /// first set.
        /// </summary>
        private void FixedUpdate()
        {
            if (_objectTransform == null)
            {
                return;
            }
            if (transform.position != _objectTransform.position) 
            {
                transform.position = _objectTransform.position;
            }
        }
	}
}
