/*
 * Lists the prizes of DropContainerManager.Current and, when the player opens the crate, grants
 * them, destroys the crate and opens the double-reward window with it. Show and OnOpen each read
 * Current when they run, so they agree only while nothing replaces the current container between
 * them.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DropContainers;
using DropContainers.Models;
using Survival.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Shows what the closed army crate being opened (DropContainerManager.Current) holds; opening
    /// it puts every item into the inventory, destroys the crate and offers what it gave doubled for
    /// a video (DoubleRewardManager).
    /// </summary>
    public class ArmyBoxOpenManager : AbstractWindowManager, IPopUp
    {
        private readonly UIArmyBoxOpenView _view;
        private readonly OnBack _onBack;
        private readonly AddItem _addItem;
        private readonly DropContainerManager _containers;
        private readonly OpenSignal<DoubleRewardManager, Container> _doubleReward;

        public ArmyBoxOpenManager(UIArmyBoxOpenView view, OnBack onBack, AddItem addItem, DropContainerManager containers,
            WindowsController windows) : base(view)
        {
            // The open signal for the double-reward window is taken once here and reused for every
            // crate.
            _doubleReward = windows.Window<DoubleRewardManager, Container>();
            _view = view;
            _onBack = onBack;
            _addItem = addItem;
            _containers = containers;
        }

        public override void Show()
        {
            // Prizes are cleared first so that a reopened window does not keep the previous
            // crate's entries. Empty cells are skipped both here and when granting.
            _view.ClearPrizes();
            var container = _containers.Current;
            if (container != null)
            {
                foreach (var cell in container.ItemsToDrop.Cells)
                {
                    if (cell.Thing != null)
                    {
                        _view.AddPrizeForShow(cell.Thing, cell.Quantity);
                    }
                }
            }

            _view.SetCoinsButton(false);
            // With no current container the prize list stays empty and the open button is hidden.
            _view.ShowOpenButton(container != null);
            base.Show();
        }

        public override void Listen()
        {
            _view.ListenWindow(_onBack.Fire, OnOpen);
        }

        public override void Unlisten()
        {
            _view.UnlistenWindow();
            base.Unlisten();
        }

        private void OnOpen()
        {
            // Current is read before OnBack fires, and that reference is used for every later
            // step. This way the grants, the destroy and the double reward all refer to the same
            // crate.
            var container = _containers.Current;
            _onBack.Fire();
            if (container == null)
            {
                return;
            }

            foreach (var cell in container.ItemsToDrop.Cells)
            {
                if (cell.Thing != null)
                {
                    // Items are granted by their uid string and the cell's quantity. For example,
                    // a cell holding 3 of an item fires AddItem once with 3.
                    _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
                }
            }

            // The crate is destroyed only after its items are granted, and the destroyed container
            // object is still passed to the double reward.
            _containers.DestroyCurrent();
            // No first-commit line opens the double reward: the army box's prizes are the reward it doubles.
            _doubleReward.Fire(container);
        }
    }
}
