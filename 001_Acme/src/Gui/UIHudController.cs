/*
 * On Awake, sets the CanvasScaler to match height when the truncated aspect exceeds 1, otherwise
 * width.
 */
using UnityEngine.UI;
using Utils;

namespace Acme.Gui
{
    public class UIHudController : UnityEngine.MonoBehaviour
    {
        private void Awake()
        {
            var canvasScaler = GetComponent<CanvasScaler>();
            // The int cast truncates: an aspect of 1.9 gives 1 and matches width, and only 2.0 or
            // more matches height.
            canvasScaler.matchWidthOrHeight = ((int) AspectRatioUtils.Aspect()) > 1 ? 1 : 0;
        }
    }
}
