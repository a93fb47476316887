using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// Progress bar that is shown only while its value is above 0.
    /// </summary>
    public class UIProgressBarHideable : MonoBehaviour
    {
        [SerializeField] private Image _fill;
        [SerializeField] private GameObject _root;

        public void Set(float value)
        {
            _fill.fillAmount = value;
            (_root != null ? _root : _fill.gameObject).SetActive(value > 0f);
        }
    }
}
