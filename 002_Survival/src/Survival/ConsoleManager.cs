/*
 * Attach and Detach place the console view under a parent and remove it, while Listen and Unlisten
 * subscribe and unsubscribe the item handler, so each pair should be called together.
 */
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Survival.Signals;
using Things.Models;
using UnityEngine;

namespace Survival
{
    /// <summary>
    /// The HUD's item log: each AddItemMessage shows the item's icon and name with the count on
    /// the console view.
    /// </summary>
    public class ConsoleManager : IHud, IPanel
    {
        private readonly UIConsoleView _view;
        private readonly AddItemMessage _addItemMessage;
        private readonly LocalizationManager _localization;
        private readonly Items _items;

        public ConsoleManager(UIConsoleView view, AddItemMessage addItemMessage, LocalizationManager localization, Items items)
        {
            _view = view;
            _addItemMessage = addItemMessage;
            _localization = localization;
            _items = items;
        }

        public string Uid => "Console";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // Stays subscribed until Unlisten removes this same handler, so every Listen needs a
            // matching Unlisten.
            _addItemMessage.Listen(OnAddItem);
        }

        public void Unlisten()
        {
            _addItemMessage.Unlisten(OnAddItem);
        }

        private void OnAddItem(ThingType thing, int count)
        {
            // The icon and background come from the Items entry for the thing, and the label is
            // its localized "Name" entry under the thing's Uid.
            var item = _items.Get(thing);
            _view.Show(item.Icon, _localization.Get(thing.Uid, "Name"), count, item.BackgroundIcon);
        }
    }
}
