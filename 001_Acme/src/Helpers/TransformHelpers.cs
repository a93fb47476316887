/*
 * Removes every child of a transform, using deferred Destroy in play mode and DestroyImmediate
 * outside it.
 */
using UnityEngine;

namespace Acme.Helpers
{
    public static class TransformHelpers
    {
        public static void DestroyChildren(this Transform transform)
        {
            var playing = Application.isPlaying;
            while (transform.childCount != 0)
            {
                var child = transform.GetChild(0);
                if (playing)
                {
                    // Destroy only takes effect at the end of the frame, so the child is detached
                    // first; without this, childCount would never drop and the loop would not end.
                    child.parent = null;
                    Object.Destroy(child.gameObject);
                }
                else
                {
                    Object.DestroyImmediate(child.gameObject);
                }
            }
        }
    }
}
