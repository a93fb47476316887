/*
 * Swaps the button's background between an available and an unavailable sprite; both public
 * setters share one helper.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// Button whose background shows whether its action is available now.
    /// </summary>
    public class UISimpleInteractableButton : UISimpleButton
    {
        [SerializeField] private Image _image;
        [SerializeField] private Sprite _active;
        [SerializeField] private Sprite _deactive;

        public void SetSpriteActive()
        {
            SetSprite(_active);
        }

        public void SetSpriteDeactive()
        {
            SetSprite(_deactive);
        }

        private void SetSprite(Sprite sprite)
        {
            // Uses the assigned Image, else an Image on this object; with neither, the sprite is
            // not changed.
            var image = _image != null ? _image : GetComponent<Image>();
            if (image != null)
            {
                image.sprite = sprite;
            }
        }
    }
}
