/*
 * Lists the items a dropped container holds and lets one successful video add each of them to the
 * inventory a second time. The container's IsDoubled flag limits this to once per container.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Advertising.Enums;
using DefaultNamespace;
using DropContainers.Models;
using Survival.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Shows what an opened crate gave; a watched video gives it once more (the crate's IsDoubled),
    /// after which the video button hides.
    /// </summary>
    public class DoubleRewardManager : AbstractWindowManager, IOpen<Container>, IPopUp
    {
        private readonly UIDoubleRewardView _view;
        private readonly OnBack _onBack;
        private readonly AddItem _addItem;
        private readonly AdvertiseShow _advertise;
        private Container _container;

        public DoubleRewardManager(UIDoubleRewardView view, OnBack onBack, AddItem addItem, AdvertiseShow advertise) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _addItem = addItem;
            _advertise = advertise;
        }

        public void Open(Container container)
        {
            _container = container;
            _view.SetInventory(container.ItemsToDrop);
            _view.Refresh();
            // The button shows only for a container that has not been doubled and only while a
            // video is ready.
            _view.ShowVideoButton(!container.IsDoubled && _advertise.IsVideoReady());
        }

        public override void Listen()
        {
            _view.Listen(OnVideo, _onBack.Fire);
        }

        private void OnVideo()
        {
            // Captured so the callback doubles the container that was open when the video began,
            // even if Open is called again before the video ends.
            var container = _container;
            _advertise.ShowVideo("DoubleReward", result =>
            {
                // A failed video gives nothing. So does a container that an earlier callback
                // already doubled.
                if (result != Result.Success || container.IsDoubled)
                {
                    return;
                }

                container.IsDoubled = true;
                // Each filled cell's quantity is added again. For example, a cell holding 3 of an
                // item fires AddItem with 3.
                foreach (var cell in container.ItemsToDrop.Cells)
                {
                    if (cell.Thing != null)
                    {
                        _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
                    }
                }

                _view.ShowVideoButton(false);
            }, container.Name);
        }
    }
}
