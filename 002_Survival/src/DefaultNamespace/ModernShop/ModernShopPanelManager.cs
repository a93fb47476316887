/*
 * Builds shop cells under a parent and keeps two lists, the cell views and their goods uids,
 * filled in the same order so that index i of one matches index i of the other. Listen binds each
 * cell to its uid by that index, so it only reaches cells that Attach has made. Detach destroys
 * the views and empties both lists, so the next Attach starts from nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Market;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.ModernShop
{
    /// <summary>
    /// The shop's offers as cells ("ModernShop" panel): one cell for each cell of the shop data,
    /// rubric by rubric and line by line, with its name (localization section "ModernShop"), its
    /// rewards and the store's price. A tap buys the goods through the shop, or subscribes where
    /// the cell names a subscription; a purchase done is confirmed with its first reward.
    /// </summary>
    public class ModernShopPanelManager : IPanel
    {
        private readonly ModernShopData _data;
        private readonly ModernShopManager _shop;
        private readonly ModernShopBigCellView _cellPrefab;
        private readonly DiContainer _container;
        private readonly LocalizationManager _localization;
        private readonly SubscriptionsDataBase _subscriptions;
        private readonly SubscriptionManager _subscription;
        private readonly Transitions _transitions;
        /// <summary>
        /// Filled by Attach in step with _uids: the cell at an index sells the uid at the same
        /// index.
        /// </summary>
        private readonly List<ModernShopBaseCellView> _cells = new List<ModernShopBaseCellView>();
        private readonly List<string> _uids = new List<string>();

        public ModernShopPanelManager(ModernShopData data, ModernShopManager shop, ModernShopBigCellView cellPrefab, DiContainer container,
            LocalizationManager localization, SubscriptionsDataBase subscriptions, SubscriptionManager subscription, Transitions transitions)
        {
            _transitions = transitions;
            _data = data;
            _shop = shop;
            _cellPrefab = cellPrefab;
            _container = container;
            _localization = localization;
            _subscriptions = subscriptions;
            _subscription = subscription;
        }

        public string Uid => "ModernShop";

        public void Attach(Transform parent)
        {
            // Rubrics first, then lines, then the cells in a line: two rubrics of one line with
            // three cells each make six views in that order.
            for (var rubric = 0; rubric < _data.GetRubricNames().Count; rubric++)
            {
                for (var line = 0; line < _data.GetAmountLinesInRubric(rubric); line++)
                {
                    foreach (var cell in _data.GetCells(rubric, line))
                    {
                        // The container instantiates the prefab so its components get their
                        // injections; the cell that MainSet returns is the one kept.
                        var view = _container.InstantiatePrefab(_cellPrefab, parent).GetComponent<ModernShopBigCellView>();
                        // Rewards come back empty when the goods or their reward list are missing,
                        // and the cell then shows no items.
                        var rewards = _shop.GetRewards(cell.Uid);
                        _cells.Add(view.MainSet(new ModernShopBaseCellView.Data
                        {
                            TypeRibbon = cell.Ribbon,
                            Name = _localization.Get("ModernShop", cell.Uid),
                            Items = rewards.Select(thing => thing.Item).ToList(),
                            Quantity = rewards.Select(thing => thing.Quantity).ToList(),
                            Price = _shop.GetCost(cell.Uid)
                        }));
                        _uids.Add(cell.Uid);
                    }
                }
            }
        }

        public void Detach()
        {
            // Clearing _uids together with the views keeps the two lists paired for the next
            // Attach.
            _cells.ForEach(cell => Object.Destroy(cell.gameObject));
            _cells.Clear();
            _uids.Clear();
        }

        public void Listen()
        {
            for (var i = 0; i < _cells.Count; i++)
            {
                _cells[i].Listen(OnBuy, _uids[i]);
            }
        }

        public void Unlisten()
        {
            // Releases the cells but keeps them and their uids; only Detach drops them.
            _cells.ForEach(cell => cell.Unlisten());
        }

        private void OnBuy(string uid)
        {
            // A uid found in the subscription base goes to SubscriptionManager and never reaches
            // the market purchase below.
            if (_subscriptions.Get(uid) != null)
            {
                _subscription.Subscribe(uid);
                return;
            }

            // Rewards are read before buying so that the callback can show the first one; an offer
            // with no rewards is bought without a confirmation popup.
            var rewards = _shop.GetRewards(uid);
            // ModernShopManager.Buy calls this back only when the market answers Ok.
            _shop.Buy(uid, () =>
            {
                if (rewards.Count > 0)
                {
                    _transitions.PurchaseDone.Fire(rewards[0]);
                }
            });
        }

        public class Transitions
        {
            public readonly OpenSignal<PurchaseDonePopupManager, ModernShopView.Thing> PurchaseDone;

            public Transitions(WindowsController window)
            {
                PurchaseDone = window.Window<PurchaseDonePopupManager, ModernShopView.Thing>();
            }
        }
    }
}
