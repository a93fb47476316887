/*
 * Stores map events per uid, creating one on first request with distinct random reward items, a
 * dublon price and the hunger and thirst requirements from its setting, and persists the list and
 * a seed counter through the data service. An event is started with a random end time, counted as
 * finished once that time has passed, and removed by FinishEvent. Every change is saved at once,
 * together with the player manager.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Survival.Controllers;
using Survival.Map.Model;
using Things.Models;
using UnityEngine;

namespace Survival.MapEvents
{
    public class MapEventsManager
    {
        private readonly IDataService _dataService;
        private readonly LocationEventsSetting _eventsSetting;
        private readonly Items _itemsDb;
        private readonly EventsStarted _events;
        private readonly PlayerManager _playerManager;

        private int _seedValue;
        /// <summary>
        /// Reading increments and returns the stored value, so each read yields a new seed; the
        /// setter stores 0 in place of int.MaxValue.
        /// </summary>
        private int _seed
        {
            get { return ++_seedValue; }
            set { _seedValue = value == int.MaxValue ? 0 : value; }
        }

        public MapEventsManager(IDataService dataService, LocationEventsSetting eventsSetting, Items itemsDB, PlayerManager playerManager)
        {
            _dataService = dataService;
            _eventsSetting = eventsSetting;
            _itemsDb = itemsDB;
            _playerManager = playerManager;

            // Events and seed are restored from the saved keys, with an empty container when no
            // event list is stored.
            _events = _dataService.GetObject<EventsStarted>("Map.Events") ?? new EventsStarted();
            _seedValue = _dataService.GetInt("Map.Events.Seed");
        }

        private void Save()
        {
            _dataService.SetObject("Map.Events", _events);
            _dataService.SetInt("Map.Events.Seed", _seedValue);

            _playerManager.Save();
        }

        public void Clear()
        {
            if (_events != null)
                _events.List.Clear();

            // Only the event key is deleted; the saved seed counter stays.
            _dataService.Delete("Map.Events");
        }

        public EventData GetEvent(string uid)
        {
            if (_events != null)
            {
                // SingleOrDefault throws if two stored events share the uid; when none matches, a
                // new event is generated and saved.
                EventData data = _events.List.SingleOrDefault(f => f.Uid == uid);
                if (data != null)
                    return data;
            }

            return GenerateEvent(uid);
        }

        public bool IsEventStarted()
        {
            return _events.List.Any(f => f.IsStart);
        }

        private EventData GenerateEvent(string uid)
        {
            EventSetting setting = _eventsSetting.Get(uid);
            // Unknown uids yield null and nothing is stored.
            if (setting == null)
                return null;

            EventData newEvent = new EventData(uid);

            List<string> randomItems = new List<string>();

            // Each reward is drawn while excluding those already picked, so the rewards of one
            // event are distinct.
            for (int i = 0; i < newEvent.Rewards.Length; i++)
            {
                newEvent.Rewards[i] = GetRandomItem(setting.Reward, randomItems);
                randomItems.Add(newEvent.Rewards[i]);
            }

            int priceInDublons = 0;
            foreach (string reward in newEvent.Rewards)
            {
                // Unity's integer Random.Range excludes its upper bound, so each reward adds 5 to
                // 10.
                priceInDublons += Random.Range(5, 11);
            }

            // Two rewards rolling 7 and 9 sum to 16 and cost 8; a total of 6 or less costs 3.
            newEvent.DublonPrice = priceInDublons <= 6 ? 3 : priceInDublons / 2;

            newEvent.Required[0] = setting.Hunger;
            newEvent.Required[1] = setting.Thirst;

            _events.List.Add(newEvent);

            Save();

            return newEvent;
        }

        private string GetRandomItem(List<ThingType> items, List<string> filter)
        {
            int randomIndex;
            // A new generator seeded from the incremented counter, so draws change with each call
            // and, for a given saved seed value, repeat the same sequence.
            System.Random rnd = new System.Random(_seed);
            do
            {
                randomIndex = rnd.Next(0, items.Count);
            } while (filter.Any(f => f == items[randomIndex].Uid));

            return items[randomIndex].Uid;
        }

        /// <summary>Now on the clock of EndTime: local seconds since DateTime's zero value, as StartEvent sets it.</summary>
        public static long Now()
        {
            return (long)(System.DateTime.Now - new System.DateTime()).TotalSeconds;
        }

        /// <summary>Started events whose EndTime has come.</summary>
        public List<EventData> GetFinishedEvents()
        {
            long now = Now();
            return _events.List.Where(f => f.IsStart && f.EndTime <= now).ToList();
        }

        public void StartEvent(string uid)
        {
            EventSetting setting = _eventsSetting.Get(uid);
            if (setting == null)
                return;

            EventData eventData = _events.List.Find(f => f.Uid == uid);
            if (eventData == null)
                return;

            // Minutes are drawn from MinTime up to but not including MaxTime; with 10 and 20 the
            // event lasts 10 to 19 minutes, stored as seconds on the Now clock.
            int randomDeadInMinutes = Random.Range(setting.MinTime, setting.MaxTime);

            eventData.EndTime = (long)(System.DateTime.Now.AddMinutes(randomDeadInMinutes) - new System.DateTime()).TotalSeconds;
            eventData.IsStart = true;

            Save();
        }

        public void QuickFinishEvent(string uid)
        {
            EventSetting setting = _eventsSetting.Get(uid);
            if (setting == null)
                return;

            EventData eventData = _events.List.Find(f => f.Uid == uid);
            if (eventData == null)
                return;

            // Setting EndTime to now makes the event due at once.
            eventData.EndTime = (long)(System.DateTime.Now - new System.DateTime()).TotalSeconds;
            Save();
        }

        public int GetRandomAmount()
        {
            return _eventsSetting.GetRandomItemAmount();
        }

        public void FinishEvent(string uid)
        {
            // Removes every event with the uid, so a later GetEvent generates a fresh one.
            _events.List.RemoveAll(f => f.Uid == uid);
            Save();
        }
    }
}
