using UnityEngine;

namespace DefaultNamespace.ModernShop.ShopInCraft
{
    /// <summary>
    /// Shop part of the craft recipe panel, shown in place of the old panel once the tutorial is
    /// done.
    /// </summary>
    public class ShopInCraftView : MonoBehaviour
    {
    }
}
