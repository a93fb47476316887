/*
 * A MonoBehaviour with no members and no behaviour of its own.
 */
using UnityEngine;

namespace Quests.UI
{
    public class DebugErrorToAnalytic : MonoBehaviour
    {
        
    }
}
