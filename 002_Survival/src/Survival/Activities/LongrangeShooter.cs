using UnityEngine;

namespace Survival.Activities
{
    /// <summary>
    /// Marks a long-range weapon among the drawn tools; ArmsDrawer.GetShooter hands it out
    /// after injecting it.
    /// </summary>
    public class LongrangeShooter : MonoBehaviour
    {
    }
}
