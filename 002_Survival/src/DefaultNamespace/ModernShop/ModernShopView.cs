using Things.Models;

namespace DefaultNamespace.ModernShop
{
    /// <summary>
    /// What the shop shows of an offer.
    /// </summary>
    public class ModernShopView
    {
        /// <summary>
        /// One item of an offer's rewards and how many of it.
        /// </summary>
        public class Thing
        {
            public Item Item;
            public int Quantity;
        }
    }
}
