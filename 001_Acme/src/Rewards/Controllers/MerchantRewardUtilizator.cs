using Acme.Merchant;
using Acme.Rewards.Interfaces;
using Acme.Rewards.Models;

namespace Acme.Rewards.Controllers
{
    /// <summary>
    /// Gives a reward to the player's inventory: its amount of the product named after its kind.
    /// </summary>
    public class MerchantRewardUtilizator : IRewardUtilizator
    {
        private readonly MerchantInventory _inventory;

        public MerchantRewardUtilizator(MerchantInventory inventory)
        {
            _inventory = inventory;
        }

        public void Utilize(IReward reward)
        {
            var value = (Reward) reward;
            _inventory.Give(_inventory.Find(value.Kind.ToString()), (int) value.Amount);
        }
    }
}
