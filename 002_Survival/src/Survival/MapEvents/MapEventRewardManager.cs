using Save;
using Survival.Signals;
using Zenject;

namespace Survival.MapEvents
{
    /// <summary>
    /// The Map scene holds no inventory, so a lobby event's rewards wait in its save: when the Game
    /// starts, each finished event gives its rewards, each in a random amount, and ends.
    /// </summary>
    public class MapEventRewardManager : IInitializable
    {
        private readonly MapEventsManager _events;
        private readonly AddItem _addItem;

        public MapEventRewardManager(MapEventsManager events, AddItem addItem)
        {
            _events = events;
            _addItem = addItem;
        }

        public void Initialize()
        {
            // A sandbox game does not keep its inventory, so the rewards wait for the main game.
            if (SaveGameManager.SandboxEnabled)
                return;

            foreach (var data in _events.GetFinishedEvents())
            {
                foreach (var reward in data.Rewards)
                {
                    _addItem.Fire(reward, _events.GetRandomAmount());
                }

                _events.FinishEvent(data.Uid);
            }
        }
    }
}
