using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    /// <summary>
    /// Helpers of the interface: sprites by name and canvas fades.
    /// </summary>
    public static class UISupport
    {
        public static Sprite GetSprite(string name)
        {
            return UIAtlases.GetSprite(name);
        }

        /// <summary>
        /// Puts the sprite of that name into the image; a missing image is skipped.
        /// </summary>
        public static void SetSprite(this Image image, string name)
        {
            if (image == null)
            {
                return;
            }

            image.sprite = GetSprite(name);
        }

        /// <summary>
        /// Fades the group's alpha to the value over the duration.
        /// </summary>
        public static Tweener DoAlpha(this CanvasGroup group, float alpha, float duration)
        {
            return group.DOFade(alpha, duration);
        }
    }
}
