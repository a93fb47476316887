using System;
using System.Linq;
using Acme.Analytics;
using Containers.Controllers;
using ItemsPurchase.Signals;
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
    /// otherwise the player is told what is missing.
    /// </summary>
    public class ItemsPurchaseManager : IInitializable, IDisposable
    {
        public class IngredientData
        {
            public Ingredient[] Ingredients;
            public Action OnEnough;
            public string Placement;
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

        public ItemsPurchaseManager(TryRemoveItems tryRemoveItems, TryRemoveStatus tryRemoveStatus, StackContainer inventory,
            ICharacteristicManager characteristics, EventMessage eventMessage, AnalyticsManager analytics)
        {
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
            if (missing != null)
            {
                _eventMessage.Fire("NotEnoughResources", EventMessageType.Alert);
                _analytics.Event("purchase.items.notenough", data.Placement);
                return;
            }

            data.OnEnough?.Invoke();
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
    }
}
