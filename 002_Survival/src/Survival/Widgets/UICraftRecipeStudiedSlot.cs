using UnityEngine;

namespace Survival.Widgets
{
    /// <summary>
    /// Recipe entry of the craft list, which also shows whether the recipe is studied, being
    /// studied or still to study, and the green and red marks.
    /// </summary>
    public class UICraftRecipeStudiedSlot : UIRecipeUpgradableSlot
    {
        [SerializeField] private GameObject _available;
        [SerializeField] private GameObject _cooking;
        [SerializeField] private GameObject _time;
        [SerializeField] private GameObject _greenMarker;
        [SerializeField] private GameObject _redMarker;

        /// <summary>
        /// available: studied; cooking: the study is running; time: it still takes time to study.
        /// </summary>
        public void Set(bool available, bool cooking, bool time)
        {
            SetActive(_available, available);
            SetActive(_cooking, cooking);
            SetActive(_time, time);
        }

        public void ShowGreenMarker(bool show)
        {
            SetActive(_greenMarker, show);
        }

        public void ShowRedMarker(bool show)
        {
            SetActive(_redMarker, show);
        }
    }
}
