/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace Survival.Views.Other
{
    public class ClothDragRelease : MonoBehaviour
    {
    }
}
