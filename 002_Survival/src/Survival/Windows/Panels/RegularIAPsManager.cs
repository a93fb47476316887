using System.Linq;
using Acme.Analytics;
using Acme.Market;
using Advertising.Enums;
using DefaultNamespace;
using Survival.Controllers;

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
        private readonly PlayerManager _player;
        private readonly AnalyticsManager _analytics;

        public RegularIAPsManager(AdvertiseShow advertise, GoodsDataBase goods, PlayerManager player, AnalyticsManager analytics)
        {
            _advertise = advertise;
            _goods = goods;
            _player = player;
            _analytics = analytics;
        }

        /// <summary>
        /// Shows a rewarded video; once watched to the end, the dublons of the "coins_video"
        /// goods entry are added to the player's save.
        /// </summary>
        public void OnVideo()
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

                var player = _player.GetPlayerJson();
                player.Dublon += goods.Reward.Sum(r => r.Amount);
                _player.Save();
                _analytics.Event("coins.video", goods.Uid);
            });
        }
    }
}
