using Acme.Cloud.Interfaces;
using Acme.Merchant;

namespace Acme.Cloud
{
    /// <summary>
    /// The player's coins and the no-ads purchase, as the merchant inventory holds them.
    /// </summary>
    public class InventoryPocket : IPocket
    {
        private const string Coins = "Coins";
        private const string NoAds = "NoAds";

        private readonly MerchantInventory _inventory;

        public InventoryPocket(MerchantInventory inventory)
        {
            _inventory = inventory;
        }

        public int Currency
        {
            get { return _inventory.Count(_inventory.Find(Coins)); }
        }

        public bool HasNoAds
        {
            get { return _inventory.Has(_inventory.Find(NoAds)); }
        }
    }
}
