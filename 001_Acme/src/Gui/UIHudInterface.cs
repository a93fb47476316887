/*
 * Stores in the shared static Width the RectTransform width of the first instance that starts with
 * a non-zero width.
 */
using UnityEngine;

namespace Acme.Gui
{
    public class UIHudInterface : MonoBehaviour
    {
        public static float Width { get; private set; }

        private void Start()
        {
            if (Width == 0)
            {
                Width = GetComponent<RectTransform>().sizeDelta.x;
            }
        }
    }
}
