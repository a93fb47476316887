using UnityEngine;

namespace Survival.Widgets
{
    /// <summary>
    /// Screen flash (the red damage overlay): each hit raises its alpha by the amount, up to 1,
    /// and the alpha falls back to 0 at the decay speed per second.
    /// </summary>
    public class UIAlphaDecaying : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _group;
        [SerializeField] private float _decay = 1f;

        public void Act(float amount)
        {
            _group.alpha = Mathf.Clamp01(_group.alpha + amount);
        }

        private void Update()
        {
            if (_group.alpha > 0f)
            {
                _group.alpha = Mathf.Max(0f, _group.alpha - _decay * Time.deltaTime);
            }
        }
    }
}
