/*
 * Moves a marker object to a world position and fires its Animator's "Mig" trigger. The Animator
 * is fetched in Awake, so Mig needs Awake to have run.
 */
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapGenerator
{
    [RequireComponent(typeof(Animator))]
    public class MigAnimator : MonoBehaviour
    {
        private Animator _animator;

        void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Mig(int i = 0)
        {
            _animator.SetTrigger("Mig");
        }

        public void SetPosition(Vector3 position)
        {
            gameObject.transform.position = position;
        }
    }
}
