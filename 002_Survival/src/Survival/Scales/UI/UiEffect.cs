/*
 * Drives one effect icon: its sprite, a slider fill and animator triggers for appearing, changing
 * and disappearing. The uid it stores is what the panel matches by head.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Scales.UI
{
    public class UiEffect : MonoBehaviour
    {
        [SerializeField] private string _uid;        
        [SerializeField] private Image _icon;        
        [SerializeField] private Slider _slider;        
        [SerializeField] private Animator _animator;
        
        public string Uid
        {
            get => _uid;
            private set => _uid = value;
        }
        
        private void SetFill(float fill)
        {
            _slider.value = fill;
        }

        public void Initialize(string uid, Sprite icon, float fill)
        {
            Uid = uid;
            _icon.sprite = icon;
            _icon.enabled = true;
            SetFill(fill);
            _animator.SetTrigger("On");
        }

        public void Change(string uid, Sprite icon, float fill)
        {
            Uid = uid;
            _icon.sprite = icon;
            // Compares against the slider before SetFill overwrites it: moving from 0.4 to 0.7
            // plays "ChangeUp", from 0.7 to 0.4 "ChangeDown".
            var animTrigger = Mathf.Abs(fill) > Mathf.Abs(_slider.value) ? "ChangeUp" : "ChangeDown";
            _animator.SetTrigger(animTrigger);
            SetFill(fill);
        }

        public void Off()
        {
            // Only triggers the animation; the panel handles removal and destruction.
            _animator.SetTrigger("Off");
        }
    }
}
