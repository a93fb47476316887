/*
 * Moves its game object to a given world position.
 */
using UnityEngine;

namespace Survival.Map
{
    public class Dummy : MonoBehaviour
    {
        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }
    }
}
