/*
 * Show activates the object and fires the animator's Show trigger when an animator is set.
 * SetDublon writes the count as plain text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// The player's dublons, shown with an appear animation.
    /// </summary>
    public class UIDublonView : MonoBehaviour
    {
        /// <summary>
        /// Hashed once, so each Show reuses the id.
        /// </summary>
        private static readonly int ShowHash = Animator.StringToHash("Show");

        [SerializeField] private Text _count;
        [SerializeField] private Animator _animator;

        public void Show()
        {
            gameObject.SetActive(true);
            if (_animator != null)
            {
                _animator.SetTrigger(ShowHash);
            }
        }

        public void SetDublon(int count)
        {
            _count.text = count.ToString();
        }
    }
}
