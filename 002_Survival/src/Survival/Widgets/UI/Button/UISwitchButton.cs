using UnityEngine;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// Button with an on and an off look; while off it does not call its listener.
    /// </summary>
    public class UISwitchButton : UISimpleButton
    {
        [SerializeField] private GameObject _on;
        [SerializeField] private GameObject _off;

        private bool _state = true;

        public void Set(bool state)
        {
            _state = state;
            if (_on != null)
            {
                _on.SetActive(state);
            }

            if (_off != null)
            {
                _off.SetActive(!state);
            }
        }

        protected override void Click()
        {
            if (_state)
            {
                base.Click();
            }
        }
    }
}
