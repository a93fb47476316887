/*
 * Hides its own GameObject when the OnAnimationDone callback fires.
 */
using UnityEngine;

namespace Survival.Widgets
{
    public class AnimationDoneDisable : MonoBehaviour
    {
        public void OnAnimationDone()
        {
            gameObject.SetActive(false);
        }
    }
}
