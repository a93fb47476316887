using System;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using Dublons.Signals;
using ItemsPurchase.Signals;
using Survival.Islands.ResOnIsland.Model;
using Survival.Scales.Interfaces;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using Zenject;

namespace ItemsPurchase
{
    /// <summary>
    /// Checks a payment in items (against the inventory) or in hunger and thirst (against the
    /// player's characteristics). When it can be paid, OnEnough runs and takes the payment itself;
    /// otherwise the player is told what is missing. Missing ingredients with a dublon price
    /// (IngredientData.Dublons) are offered for it instead: paid, the missing amounts go into the
    /// inventory and OnEnough runs; with too few dublons, the missing items and price are shown
    /// with the way to the shop. Without a price, a missing item that the islands on the map show
    /// is pointed to there.
    /// </summary>
    public class ItemsPurchaseManager : IInitializable, IDisposable
    {
        public class IngredientData
        {
            public Ingredient[] Ingredients;
            public Action OnEnough;
            public string Placement;
            /// <summary>Dublons that buy the missing ingredients; 0 when they are not for sale.</summary>
            public int Dublons;
        }

        public class StatusData
        {
            public int HValue;
            public int TValue;
            public Action OnEnough;
            public string Placement;
        }

        private readonly TryRemoveItems _tryRemoveItems;
        private readonly TryRemoveStatus _tryRemoveStatus;
        private readonly StackContainer _inventory;
        private readonly ICharacteristicManager _characteristics;
        private readonly EventMessage _eventMessage;
        private readonly AnalyticsManager _analytics;
        private readonly DublonSubtract _dublonSubtract;
        private readonly AddItem _addItem;
        private readonly Transitions _transitions;
        private readonly ResOnIslandData _resOnIsland;

        public ItemsPurchaseManager(TryRemoveItems tryRemoveItems, TryRemoveStatus tryRemoveStatus, StackContainer inventory,
            ICharacteristicManager characteristics, EventMessage eventMessage, AnalyticsManager analytics, DublonSubtract dublonSubtract,
            AddItem addItem, Transitions transitions, ResOnIslandData resOnIsland)
        {
            _resOnIsland = resOnIsland;
            _dublonSubtract = dublonSubtract;
            _addItem = addItem;
            _transitions = transitions;
            _tryRemoveItems = tryRemoveItems;
            _tryRemoveStatus = tryRemoveStatus;
            _inventory = inventory;
            _characteristics = characteristics;
            _eventMessage = eventMessage;
            _analytics = analytics;
        }

        public void Initialize()
        {
            _tryRemoveItems.Listen(OnTryRemoveItems);
            _tryRemoveStatus.Listen(OnTryRemoveStatus);
        }

        public void Dispose()
        {
            _tryRemoveItems.Unlisten(OnTryRemoveItems);
            _tryRemoveStatus.Unlisten(OnTryRemoveStatus);
        }

        private void OnTryRemoveItems(IngredientData data)
        {
            var missing = data.Ingredients.FirstOrDefault(i => _inventory.Count(i.Thing) < i.Amount);
            if (missing != null && data.Dublons > 0)
            {
                _transitions.Purchase.Fire(new ItemsPurchasePopupManager.Data {Value = data.Dublons, OnYes = () => Buy(data)});
                return;
            }

            if (missing != null)
            {
                // The item-on-map popup opens for the first missing item an island shows on the map; other items keep the message.
                var onMap = data.Ingredients.FirstOrDefault(i => _inventory.Count(i.Thing) < i.Amount && _resOnIsland.IsShownInWindow(i.Thing.Uid));
                if (onMap != null)
                {
                    _transitions.FindOnMap.Fire(onMap.Thing.Uid);
                }
                else
                {
                    _eventMessage.Fire("NotEnoughResources", EventMessageType.Alert);
                }

                _analytics.Event("purchase.items.notenough", data.Placement);
                return;
            }

            data.OnEnough?.Invoke();
        }

        /// <summary>
        /// Too few dublons show what is missing and its price, with the way to the shop.
        /// </summary>
        private void Buy(IngredientData data)
        {
            var missing = data.Ingredients.Where(i => _inventory.Count(i.Thing) < i.Amount)
                .Select(i => new Ingredient {Thing = i.Thing, Amount = i.Amount - _inventory.Count(i.Thing), Item = i.Item}).ToList();
            _dublonSubtract.Fire(data.Dublons, () =>
            {
                missing.ForEach(i => _addItem.Fire(i.Thing.Uid, i.Amount));
                data.OnEnough?.Invoke();
            }, () => _transitions.NotEnoughDublons.Fire(new ItemPurchaseWithVideoPopupManager.Data
            {
                Missing = missing,
                Cost = data.Dublons,
                OnCoins = () => Buy(data)
            }), data.Placement);
        }

        private void OnTryRemoveStatus(StatusData data)
        {
            if (_characteristics.GetCharacteristic("Hunger").Value < data.HValue
                || _characteristics.GetCharacteristic("Thirst").Value < data.TValue)
            {
                _eventMessage.Fire("NotEnoughStatus", EventMessageType.Alert);
                _analytics.Event("purchase.status.notenough", data.Placement);
                return;
            }

            data.OnEnough?.Invoke();
        }
    
        public class Transitions
        {
            public readonly OpenSignal<ItemsPurchasePopupManager, ItemsPurchasePopupManager.Data> Purchase;
            public readonly OpenSignal<ItemPurchaseWithVideoPopupManager, ItemPurchaseWithVideoPopupManager.Data> NotEnoughDublons;
            public readonly OpenSignal<ItemFindOnMapPopupManager, string> FindOnMap;

            public Transitions(WindowsController window)
            {
                Purchase = window.Window<ItemsPurchasePopupManager, ItemsPurchasePopupManager.Data>();
                NotEnoughDublons = window.Window<ItemPurchaseWithVideoPopupManager, ItemPurchaseWithVideoPopupManager.Data>();
                FindOnMap = window.Window<ItemFindOnMapPopupManager, string>();
            }
        }
    }
}
