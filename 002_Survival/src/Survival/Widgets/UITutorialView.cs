/*
 * Tutorial hint view that subscribes to the step-done signal on Listen and shows the Move hint on
 * StartTutorial. When "Move" is done it swaps to the Look hint; when "Look" is done it hides that
 * hint and unsubscribes. Other step names are ignored.
 */
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
    /// <summary>
    /// First-launch hints of the HUD: the "Move" hint, then the "Look" hint; each goes when its
    /// tutorial step is done.
    /// </summary>
    public class UITutorialView : MonoBehaviour
    {
        [SerializeField] private GameObject _move;
        [SerializeField] private GameObject _look;

        [Inject] private TutorialStepDone _stepDone;
        /// <summary>
        /// True only while subscribed, so OnDestroy unsubscribes only if the "Look" step has not
        /// already done so.
        /// </summary>
        private bool _listening;

        public void Listen()
        {
            _stepDone.Listen(OnStepDone);
            _listening = true;
        }

        public void StartTutorial()
        {
            SetActive(_move, true);
            SetActive(_look, false);
        }

        private void OnStepDone(string step)
        {
            if (step == "Move")
            {
                SetActive(_move, false);
                SetActive(_look, true);
            }
            else if (step == "Look")
            {
                SetActive(_look, false);
                _stepDone.Unlisten(OnStepDone);
                _listening = false;
            }
        }

        private void OnDestroy()
        {
            if (_listening)
            {
                _stepDone.Unlisten(OnStepDone);
            }
        }

        /// <summary>
        /// Either hint may be unassigned and is then skipped.
        /// </summary>
        private static void SetActive(GameObject target, bool active)
        {
            if (target != null)
            {
                target.SetActive(active);
            }
        }
    }
}
