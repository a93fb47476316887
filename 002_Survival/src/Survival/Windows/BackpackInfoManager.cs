using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Controllers;
using Survival.Drag;
using Survival.Views.UIPanels;

namespace Survival.Windows
{
    /// <summary>
    /// The backpack's level over the inventory: its level and size, and the next size for its
    /// dublons or for a video; at the largest size only Ok is offered.
    /// </summary>
    public class BackpackInfoManager : AbstractWindowManager, IPopUp
    {
        private readonly UIBackpackInfoPanel _view;
        private readonly OnBack _onBack;
        private readonly DragInventoryManagerExtendable _backpack;
        private readonly ExtendableBackpackSettings _settings;

        public BackpackInfoManager(UIBackpackInfoPanel view, OnBack onBack, DragInventoryManagerExtendable backpack, ExtendableBackpackSettings settings) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _backpack = backpack;
            _settings = settings;
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire, OnDublons, _onBack.Fire, _onBack.Fire, OnVideo, OnDublons);
            Refresh();
        }

        private void OnDublons()
        {
            _backpack.ExtendForDublons(Refresh);
        }

        private void OnVideo()
        {
            _backpack.ExtendForVideo(Refresh);
        }

        /// <summary>
        /// The level shown counts from 1: a backpack of the first level's size is level 1.
        /// </summary>
        private void Refresh()
        {
            const string uid = DragInventoryManagerExtendable.Backpack;
            var size = _backpack.BackpackSize;
            var next = _settings.NextSize(uid, size);
            var max = _settings.Maxlevel(uid);
            var cost = 0;
            if (next != 0)
            {
                _settings.Next(uid, size, out next, out cost);
            }

            var level = next == 0 ? max : _settings.CurrentLevel(uid, size);
            _view.SetText(level + "/" + max, next == 0 ? size.ToString() : size + " > " + next, cost);
            _view.InventoryFull(next == 0);
        }
    }
}
