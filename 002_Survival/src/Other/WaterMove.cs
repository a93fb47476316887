using UnityEngine;

namespace Other
{
    /// <summary>
    /// The sea surface of the scene; its height is the water level that swimming is tested
    /// against.
    /// </summary>
    public class WaterMove : MonoBehaviour
    {
    }
}
