using Acme.Cloud;
using Acme.Cloud.Interfaces;

namespace Survival.Controllers
{
    /// <summary>
    /// The player's money for the cloud-save snapshot: the dublons of the player's save, plus the
    /// merchant's coins that DublonsManager has not moved into them yet; no-ads as the merchant holds it.
    /// </summary>
    public class PlayerPocket : IPocket
    {
        private readonly PlayerManager _player;
        private readonly InventoryPocket _merchant;

        public PlayerPocket(PlayerManager player, InventoryPocket merchant)
        {
            _player = player;
            _merchant = merchant;
        }

        public int Currency
        {
            get { return _player.GetPlayerJson().Dublon + _merchant.Currency; }
        }

        public bool HasNoAds
        {
            get { return _merchant.HasNoAds; }
        }
    }
}
