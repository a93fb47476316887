using System;
using System.Linq;
using Acme.Analytics;
using Acme.Market;
using Acme.Merchant;
using Advertising.Enums;
using DefaultNamespace;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The regular offers of the shop; each EState member names the goods entry (by a uid part)
    /// that it grants.
    /// </summary>
    public class RegularIAPsManager
    {
        public enum EState
        {
            coins_video
        }

        private readonly AdvertiseShow _advertise;
        private readonly GoodsDataBase _goods;
        private readonly MerchantInventory _inventory;
        private readonly AnalyticsManager _analytics;

        public RegularIAPsManager(AdvertiseShow advertise, GoodsDataBase goods, MerchantInventory inventory, AnalyticsManager analytics)
        {
            _advertise = advertise;
            _goods = goods;
            _inventory = inventory;
            _analytics = analytics;
        }

        /// <summary>
        /// Shows a rewarded video; once watched to the end, the merchant gives the coins of the
        /// "coins_video" goods entry, which DublonsManager moves into the player's dublons.
        /// </summary>
        public void OnVideo(Action onGiven = null)
        {
            var name = EState.coins_video.ToString();
            _advertise.ShowVideo(name, result =>
            {
                if (result != Result.Success)
                {
                    return;
                }

                var goods = _goods.All.FirstOrDefault(x => x.Uid.Contains(name));
                if (goods == null)
                {
                    return;
                }

                _inventory.Give(goods.Reward);
                _analytics.Event("coins.video", goods.Uid);
                onGiven?.Invoke();
            });
        }
    }
}
