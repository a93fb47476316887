/*
 * Starts time-limited shop offers from statistics events and tracks them until they expire or are
 * bought. When an event name matches an offer's start event, the offer is stamped with the current
 * time, added to the saved active list and given an icon button, and depending on its type a
 * purchase window opens. Each tick refreshes the button timers and removes expired EveryEvent
 * offers, saving whenever the list changes. The constructor loads the list and builds its buttons
 * before it starts listening for events.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui;
using DefaultNamespace.ModernShop;
using Statistics.Signals;
using Zenject;

namespace DefaultNamespace.TimeOffers
{
    public class TimeOffersManager : ITickable
    {
        [Serializable]
        class ActiveOffers
        {
            public List<TimeOffer> Offers;

            public ActiveOffers()
            {
                Offers = new List<TimeOffer>();
            }
        }
        
        private const string SAVE_KEY = "time.offers.save";
        
        private readonly TimeOffersData _data;
        private readonly TimeOffersGraphics _graphics;
        private readonly TimeOfferIconPanelManager _iconPanelManager;
        private readonly IDataService _dataService;
        private readonly ModernShopManager _modernShop;
        private readonly StatisticsAdd _statisticsAdd;

        private ActiveOffers _activeOffers;
        private readonly DiContainer _di;

        /// <summary>
        /// Reused index buffer, so the deletion pass on each tick does not allocate a new list.
        /// </summary>
        readonly List<int> _forDelete = new List<int>();

        public TimeOffersManager(
            TimeOffersData data,
            TimeOffersGraphics graphics, 
            StatisticsHappened statisticsChange,
            TimeOfferIconPanelManager iconPanelManager,
            IDataService dataService,
            ModernShopManager modernShop,
            StatisticsAdd statisticsAdd,
            DiContainer di)
        {
            _data = data;
            _graphics = graphics;
            _iconPanelManager = iconPanelManager;
            _dataService = dataService;
            _modernShop = modernShop;
            _statisticsAdd = statisticsAdd;
            _di = di;

            // Load must precede CreateButtons, which reads the loaded list.
            Load();
            CreateButtons();
            statisticsChange.Listen(OnEvent);
        }

        private void OnEvent(string name, int value)
        {
            var offers = _data.Get();
            // Only the first offer whose StartEvent equals the event name is used; the event value
            // is ignored.
            var offer = offers.Find(x => x.StartEvent == name);
            if(offer == null) return;

            // Matching is by shop uid, so an offer that is already active keeps its original
            // activation time and button.
            bool alreadyActive = _activeOffers.Offers.Find(x=>x.ShopUid == offer.ShopUid)!=null;
            if (!alreadyActive)
            {
                // The configured TimeOffer instance itself is stamped and stored, so during this
                // session the active list and the data asset share that object.
                offer.ActivateTime = DateTime.Now.Ticks;
                _iconPanelManager.AddButton(offer,OnButtonClick);
                _activeOffers.Offers.Add(offer);
                Save();
            }

            // EveryEvent opens the window on every matching event, while Once opens it only when
            // the offer has just become active.
            if (offer.Type == TimeOffer.TimeOfferType.EveryEvent ||
                (offer.Type == TimeOffer.TimeOfferType.Once && !alreadyActive))
            {
                OpenWindow(offer);
                return;
            }

            // Reached only by a Once offer that was already active.
            SetIslandQuestComplete(offer.ShopUid);
        }

        private void OpenWindow(TimeOffer offer)
        {
            var graphic = _graphics.Get(offer.ShopUid);
            // The window is parented to the first UIHudController found in the scene.
            var window = UnityEngine.Object.Instantiate(
                graphic.Window,
                UnityEngine.Object.FindObjectOfType<UIHudController>().transform, false
            );
            if (window == null)
            {
                UnityEngine.Debug.LogError("а окошка то нету для " + offer.ShopUid);
                return;
            }
            window.SetOffer(offer);
            window.SetItems(_modernShop.GetRewards(offer.ShopUid));
            window.SetCostOnButton(_modernShop.GetCost(offer.ShopUid));
            // Injection runs after the offer, items and price are set, so those setters cannot
            // rely on injected fields.
            _di.InjectGameObject(window.gameObject);
            window.Listen(
                () => CloseWindow(window),
                () =>
                {
                    CloseWindow(window);
                    // The window closes before the purchase starts, and the callback passed to Buy
                    // ends the offer.
                    _modernShop.Buy(offer.ShopUid,()=>EndTimeOffer(offer));
                });
            window.Show(null);
        }

        private void SetIslandQuestComplete(string uid)
        {
            // Only the "traveler_set" offer adds 1 to "island.arrived"; this runs on a repeat Once
            // event and also on every close of its window.
            if (uid == "traveler_set")
            {
                _statisticsAdd.Fire("island.arrived", 1);
            }
        }

        private void CloseWindow(TimeOfferWindow window)
        {
            SetIslandQuestComplete(window.Offer.ShopUid);
            window.Unlisten();
            window.Hide(null);
            UnityEngine.Object.Destroy(window.gameObject);
        }

        private void EndTimeOffer(TimeOffer offer)
        {
            // With activation time 0 the elapsed time is the whole current tick count, far above a
            // 60-minute duration of 36,000,000,000 ticks, so the remaining time is negative and
            // the following pass removes the offer if it is EveryEvent.
            offer.ActivateTime = 0;
            DeleteOffers(TimeOffer.TimeOfferType.EveryEvent);
        }


        private void OnButtonClick(string uid)
        {
            var offer = _activeOffers.Offers.Find(x => x.ShopUid == uid);
            if(offer == null) return;
            OpenWindow(offer);
        }

        private void Load()
        {
            // With no saved value a new empty wrapper is used.
            _activeOffers = _dataService.GetObject<ActiveOffers>(SAVE_KEY,new ActiveOffers());
        }

        private void CreateButtons()
        {
            _iconPanelManager.CreateButtons(_activeOffers.Offers,OnButtonClick);
        }

        public void Tick()
        {
            // Refresh runs before deletion, so an offer that just expired has its button hidden
            // and then removed within the same tick.
            _iconPanelManager.Refresh(_activeOffers.Offers);
            DeleteOffers(TimeOffer.TimeOfferType.EveryEvent);
        }

        public void DeleteAllOffers()
        {
            // Only the stored list is cleared; buttons already on the panel are not removed here.
            _activeOffers.Offers.Clear();
            Save();
        }

        private void DeleteOffers(TimeOffer.TimeOfferType type)
        {
            if(_activeOffers.Offers.Count == 0) return;
            _forDelete.Clear();
            for (int i = 0; i < _activeOffers.Offers.Count; i++)
            {
                // Only offers of the requested type with no time left are collected, so Once
                // offers are never removed by this pass.
                if(_activeOffers.Offers[i].Type!=type) continue;
                if(_activeOffers.Offers[i].GetRemainingTime()>0) continue;
                _forDelete.Add(i);
            }
            // Removing from the highest index down keeps the earlier collected indices valid:
            // collected [1, 3] removes 3 first, then 1.
            for (int i = _forDelete.Count - 1; i >= 0; i--)
            {
                _iconPanelManager.RemoveButton(_activeOffers.Offers[_forDelete[i]]);
                _activeOffers.Offers.RemoveAt(_forDelete[i]);
            }

            // Saves only when something was removed, so ticks where nothing expired write nothing.
            if (_forDelete.Count > 0)
            {
                Save();
            }
        }

        private void Save()
        {
            _dataService.SetObject(SAVE_KEY,_activeOffers);
            _dataService.Save();
        }
    }
}
