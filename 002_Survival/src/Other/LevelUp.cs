using UnityEngine;

namespace Other
{
    /// <summary>
    /// The level-up banner; it counts as animating while its animator plays a state that has
    /// not run to its end.
    /// </summary>
    public class LevelUp : MonoBehaviour
    {
        [SerializeField] private Animator _animator;

        public bool IsAnimate()
        {
            if (_animator == null || !_animator.isActiveAndEnabled)
            {
                return false;
            }

            var state = _animator.GetCurrentAnimatorStateInfo(0);
            return !state.IsName(string.Empty) && state.normalizedTime < 1f;
        }
    }
}
