using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// HUD action button: the tool's icon, its durability and ammo, a blink and the main-button
    /// frame. Holding it down keeps <see cref="Pressed"/> set.
    /// </summary>
    public class UIControlButton : UISimpleButton
    {
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _use;
        [SerializeField] private Image _durability;
        [SerializeField] private Text _ammo;
        [SerializeField] private GameObject _blink;
        [SerializeField] private GameObject _main;

        public bool Pressed { get; private set; }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            Pressed = true;
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            Pressed = false;
        }

        /// <summary>
        /// Shows the icon; use marks an item that is consumed when pressed.
        /// </summary>
        public void SetSprite(Sprite icon, bool use)
        {
            if (_icon != null)
            {
                _icon.sprite = icon;
            }

            if (_use != null)
            {
                _use.SetActive(use);
            }
        }

        /// <summary>
        /// Durability from 0 to 1; the bar is hidden at 0 (tools without wear).
        /// </summary>
        public void SetDurability(float durability)
        {
            if (_durability == null)
            {
                return;
            }

            _durability.fillAmount = Mathf.Clamp01(durability);
            _durability.gameObject.SetActive(durability > 0f);
        }

        /// <summary>
        /// Shows the rounds left; a negative amount hides the counter.
        /// </summary>
        public void SetAmmo(int amount)
        {
            if (_ammo == null)
            {
                return;
            }

            _ammo.text = amount.ToString();
            _ammo.gameObject.SetActive(amount >= 0);
        }

        public void Blink(bool blink)
        {
            if (_blink != null)
            {
                _blink.SetActive(blink);
            }
        }

        public void SetButtonMain(bool main)
        {
            if (_main != null)
            {
                _main.SetActive(main);
            }
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
