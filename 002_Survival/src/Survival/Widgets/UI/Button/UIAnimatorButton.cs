/*
 * Show and ShowSelect set the Show and Select animator bools through cached hashes. Without an
 * animator, Show toggles the whole object instead, while ShowSelect still toggles its optional
 * select object.
 */
using UnityEngine;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// HUD button that shows, hides and highlights itself through its animator.
    /// </summary>
    public class UIAnimatorButton : UISimpleButton
    {
        private static readonly int ShowHash = Animator.StringToHash("Show");
        private static readonly int SelectHash = Animator.StringToHash("Select");

        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _select;

        public void Show(bool show)
        {
            if (_animator != null)
            {
                _animator.SetBool(ShowHash, show);
            }
            else
            {
                gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// The select object and the animator bool are set separately, so either one, both or
        /// neither may be assigned.
        /// </summary>
        public void ShowSelect(bool select)
        {
            if (_select != null)
            {
                _select.SetActive(select);
            }

            if (_animator != null)
            {
                _animator.SetBool(SelectHash, select);
            }
        }
    }
}
