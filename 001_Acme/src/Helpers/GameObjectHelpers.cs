/*
 * Extension methods that switch the GameObject of a component, or a GameObject itself, on or off.
 */
using UnityEngine;

namespace Acme.Helpers
{
    public static class GameObjectHelpers
    {
        public static void Activate(this MonoBehaviour monoBehaviour)
        {
            // Unity's bool conversion is false for both null and destroyed objects, so such
            // targets are skipped instead of throwing.
            if (monoBehaviour)
            {
                monoBehaviour.gameObject.SetActive(true);
            }
        }

        public static void Deactivate(this MonoBehaviour monoBehaviour)
        {
            if (monoBehaviour)
            {
                monoBehaviour.gameObject.SetActive(false);
            }
        }

        public static void Activate(this GameObject gameObject)
        {
            if (gameObject)
            {
                gameObject.SetActive(true);
            }
        }

        public static void Deactivate(this GameObject gameObject)
        {
            if (gameObject)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
