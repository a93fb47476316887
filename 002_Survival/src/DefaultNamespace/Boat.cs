using UnityEngine;

namespace DefaultNamespace
{
    /// <summary>
    /// The boat the player sails to islands in (a scene object).
    /// </summary>
    public class Boat : MonoBehaviour
    {
    }
}
