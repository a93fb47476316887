using System;
using System.Collections.Generic;
using Acme.Market;
using Things.Models;
using UnityEngine;

namespace DefaultNamespace.ModernShop
{
    /// <summary>
    /// Shop offers are market goods: their rewards are the game's items, their cost is the store's
    /// price.
    /// </summary>
    public class ModernShopManager
    {
        private readonly IMarketController _market;
        private readonly GoodsDataBase _goods;
        private readonly Items _items;

        public ModernShopManager(IMarketController market, GoodsDataBase goods, Items items)
        {
            _market = market;
            _goods = goods;
            _items = items;
        }

        public List<ModernShopView.Thing> GetRewards(string uid)
        {
            var things = new List<ModernShopView.Thing>();
            var goods = _goods.Get(uid);
            if (goods == null || goods.Reward == null)
                return things;
            foreach (var valuable in goods.Reward)
            {
                // The merchant's coins are the game's dublons.
                var item = _items.Get(valuable.Product.Uid == "Coins" ? "Dublon" : valuable.Product.Uid);
                if (item != null)
                    things.Add(new ModernShopView.Thing { Item = item, Quantity = valuable.Amount });
            }
            return things;
        }

        public string GetCost(string uid)
        {
            return _market.Price(uid);
        }

        /// <summary>
        /// onBought runs only when the store reports the purchase done.
        /// </summary>
        public void Buy(string uid, Action onBought)
        {
            _market.Buy(uid, (goods, response) =>
            {
                if (response == Response.Ok)
                    onBought?.Invoke();
                else
                    Debug.Log("[ModernShopManager] " + uid + " not bought: " + response);
            });
        }
    }
}
