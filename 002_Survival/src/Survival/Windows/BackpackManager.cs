using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Helpers;
using Survival.Views;
using Survival.Windows.Panels;

namespace Survival.Windows
{
    /// <summary>
    /// The backpack window. Opened from the HUD (no value): the inventory panel ("Inventory") in
    /// the main slot and the character ("InventoryInfo") in the secondary one; opened with a
    /// value: the inventory to drag from ("DragInventory") in the main slot and the IBackpack panel
    /// named by the value (a station, a container) in the secondary slot.
    /// An interstitial is readied when it opens and may show when it closes (not when a popup
    /// covers it). What found no room in the inventory comes in when it closes, room made there.
    /// </summary>
    public class BackpackManager : AbstractWindowManager, IOpen<string>
    {
        private const string InventoryUid = "Inventory";
        private const string InventoryInfoUid = "InventoryInfo";
        private const string DragInventoryUid = "DragInventory";

        private readonly UIBackpackView _view;
        private readonly List<IBackpack> _panels;
        private readonly HealthManager _health;
        private readonly OnBack _onBack;
        private readonly InterstitialController _interstitial;
        private readonly Survival.Signals.AddBufferedItem _addBufferedItem;
        private readonly List<IBackpack> _attached = new List<IBackpack>();
        private string _secondary;

        public BackpackManager(UIBackpackView view, List<IBackpack> panels, HealthManager health, OnBack onBack,
            InterstitialController interstitial, Survival.Signals.AddBufferedItem addBufferedItem) : base(view)
        {
            _addBufferedItem = addBufferedItem;
            _interstitial = interstitial;
            _view = view;
            _panels = panels;
            _health = health;
            _onBack = onBack;
        }

        public void Open(string uid)
        {
            _secondary = uid;
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire);
            _view.AttachTop(_health);

            var own = string.IsNullOrEmpty(_secondary);
            var mainUid = own ? InventoryUid : DragInventoryUid;
            var secondaryUid = own ? InventoryInfoUid : _secondary;
            var main = _panels.FirstOrDefault(p => p.Uid == mainUid);
            if (main != null)
            {
                _view.AttachMain(main);
                _attached.Add(main);
            }

            var secondary = _panels.FirstOrDefault(p => p.Uid == secondaryUid && p.Uid != mainUid);
            if (secondary != null)
            {
                _view.AttachSecondary(secondary);
                _attached.Add(secondary);
            }

            _attached.ForEach(p => p.Listen());
        }

        public override void Show()
        {
            _interstitial.PreloadInBackpack();
            base.Show();
        }

        public override void Hide(Action onComplete)
        {
            base.Hide(onComplete);
            _interstitial.ShowInBackpack();
            _addBufferedItem.Fire();
        }

        public override void Unlisten()
        {
            foreach (var panel in _attached)
            {
                panel.Unlisten();
                panel.Detach();
            }

            _attached.Clear();
            _view.DettachTop(_health);
            _health.Detach();
            base.Unlisten();
        }
    }
}
