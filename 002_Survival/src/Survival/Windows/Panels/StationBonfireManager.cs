/*
 * Drives a station panel with one input cell and four output slots. Each slot moves through states
 * 0 (locked), 1 (open), 2 (cooking) and 3 (ready), which are kept in the station's persisted Data
 * entries. Attach picks the current station and must run before Listen. Listen wires the selection
 * filters and view callbacks, loads the slot entries through SetData and draws everything;
 * Unlisten undoes that wiring. Cooking empties input cell 0, writes the result into an open slot
 * at once and records a duration and a wall-clock start in ticks; Step counts this down and marks
 * the slot ready. Slots are unlocked with dublons or a rewarded video, and ready slots are
 * collected into the container.
 */
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Plugins.Extensions.Acme.Utils;
using Quests;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using Advertising.Enums;
using Dublons.Signals;
using InteractableInterface.Signals;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// Panel controller registered under the uid "StationBonfire". As an IStepable it also runs the
    /// slot timers while its view is active.
    /// </summary>
    public class StationBonfireManager : IBackpack, IPanel, IStepable
    {
        private readonly UIStationBonfirePanel _view;
        private readonly StationManager _stationManager;
        private readonly ProcessesManager _processesManager;
        private readonly LocalizationManager _localizationManager;
        private readonly AdvertiseShow _advertise;
        private readonly DragInventoryManagerExtendable _dragInventoryManager;
        private readonly SelectionManager _selection;
        private readonly StackContainer _container;
        private readonly UIDragItem _dragItem;
        private readonly StatisticsInc _statisticsInc;
        private readonly Transitions _transitions;
        private readonly TutorialManager _tutorialManager;
        private readonly AddItem _addItem;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly DublonSignals _dublonSignals;

        /// <summary>
        /// Bought-slot prices are read from the station's Costs array by GetCost, not from this
        /// field.
        /// </summary>
        private readonly int[] _costs = new int[5];

        /// <summary>
        /// Slot index remembered between a buy or speed-up request and its asynchronous success
        /// callback. A second request made before the first callback arrives overwrites it.
        /// </summary>
        private int _index;
        private StationInstance _instance;
        private Item[] _items;
        /// <summary>
        /// Latest speed-up price for each of the four slots. Step recomputes it every tick and
        /// OnSpeedUp charges whatever value was stored last.
        /// </summary>
        private int[] _speedUpCost = new int[4];
        /// <summary>
        /// Persisted per-slot state (0 locked, 1 open, 2 cooking, 3 ready). It is index-aligned
        /// with _cellTimestamps and _cellDurations, and all three arrays are filled by SetData.
        /// </summary>
        private LongEntry[] _cellConditions;
        private LongEntry[] _cellTimestamps;
        private LongEntry[] _cellDurations;
        /// <summary>
        /// Persisted entry holding the slot that SetNext picks: the first ready slot, else the
        /// cooking slot that finishes soonest, else -1.
        /// </summary>
        private LongEntry _recipe;

        public StationBonfireManager(
            UIStationBonfirePanel view,
            DragInventoryManagerExtendable dragInventoryManager,
            SelectionManager selection,
            StackContainer container,
            UIDragItem dragItem,
            StatisticsInc statisticsInc,
            Transitions transitions,
            TutorialManager tutorialManager,
            AddItem addItem,
            StationManager stationManager,
            UpdateInterfaceTree updateTree,
            ProcessesManager processesManager,
            DublonSignals dublonSignals,
            LocalizationManager localizationManager,
            AdvertiseShow advertise
        )
        {
            _view = view;
            _stationManager = stationManager;
            _processesManager = processesManager;
            _localizationManager = localizationManager;
            _advertise = advertise;
            _dragInventoryManager = dragInventoryManager;
            _selection = selection;
            _container = container;
            _dragItem = dragItem;
            _statisticsInc = statisticsInc;
            _transitions = transitions;
            _tutorialManager = tutorialManager;
            _addItem = addItem;
            _updateTree = updateTree;
            _dublonSignals = dublonSignals;
        }

        public string Uid
        {
            get { return "StationBonfire"; }
        }

        /// <summary>
        /// Sets _instance from the station manager's current station. Listen and the filters depend
        /// on it, so this must run before Listen. The draggable item list is rebuilt for that
        /// station here.
        /// </summary>
        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stationManager.Current;
            RefreshAvailableItems();
        }

        /// <summary>
        /// The price of the next slot depends on how many slots are still locked. For example, two
        /// locked slots means the price is the station's Costs[2].
        /// </summary>
        private int GetCost()
        {
            // With all slots bought the count is 0, so the price is Costs[0]. Costs therefore
            // needs one entry more than the highest possible locked count.
            var count = 0;
            foreach (var t in _cellConditions)
                if (t.Value == 0)
                    count++;
            return _instance.Costs[count];
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // The filters go in before the storages are registered and before the first
            // _selection.Refresh, so the initial selection pass already applies this panel's
            // rules.
            _selection.PutFilter(PutFilter);
            _selection.Filter(FilterClick);
            _selection.Listen(Refresh);

            _selection.Register(_instance.StorageInput);
            _selection.Register(_instance.StorageOutput);

            var title = _localizationManager.Get("Station.Manufacture", _instance.Name);
            _view.Listen(title, OnCollect, _dragItem, OnBack, OnCook, OnBuy, OnSpeedUp, OnFirstBuy, OnDropZone);
            _view.ContainerListen(OnClick, OnDrag, _instance.StorageInput);
            _view.ContainerListen(null, null, _instance.StorageOutput);
            _container.Listen(Refresh);
            _selection.Refresh();

            // SetData must come before RefreshSlots and GetCost, because both read the slot arrays
            // it fills.
            SetData();
            Refresh();

            RefreshSlots();

            // When the station is reopened with an ingredient still in input cell 0, the active
            // recipe is restored from that ingredient.
            if (_instance.StorageInput.Cells[0].Thing != null)
                _instance.Manufacture.Recipe = GetRecipe();

            _view.SetCostBuyCells(GetCost(), true);

            if (_instance.Recipes.Length != 0)
                _view.UpdateInteractable(_instance.Recipes[0]);
        }

        /// <summary>
        /// Mirrors Listen, removing the same filters, listeners and storage registrations.
        /// </summary>
        public void Unlisten()
        {
            _selection.PutUnfilter(PutFilter);
            _selection.Unfilter(FilterClick);
            _selection.Unlisten(Refresh);

            _selection.Unregister(_instance.StorageInput);
            _selection.Unregister(_instance.StorageOutput);

            _view.ContainerUnlisten(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _container.Unlisten(Refresh);
            _view.Unlisten();
        }

        /// <summary>
        /// Unlocks a slot through a rewarded video instead of dublons. The chosen index is stored,
        /// a yes/no popup is shown, and its yes action starts the video.
        /// </summary>
        private void OnFirstBuy(int index)
        {
            _index = index;
            var data = new YesNoPopupManager.Data()
            {
                Uid = "ProductionSlot",
                OnYes = ShowVideo
            };
            _transitions.YesVideo.Fire(data);
        }

        private void ShowVideo() =>
            _advertise.ShowVideo("OpenFirstSlot", OnEnoughOnBuy, _instance.Name);

        /// <summary>
        /// Success callback for the video path. Unlike the dublon overload below, it also redraws
        /// the storages and the recipe panel. Any result other than Success leaves the slot locked.
        /// </summary>
        private void OnEnoughOnBuy(Result result)
        {
            if (result != Result.Success) return;

            _cellConditions[_index].Value = 1;

            Refresh();
            RefreshSlot(_index);

            _view.SetCostBuyCells(GetCost(), true);
        }

        /// <summary>
        /// Stepping pauses while the view is inactive. Because remaining time is computed from
        /// wall-clock ticks, the slots catch up on the next Step after the view reappears.
        /// </summary>
        public bool IsPaused =>
            _view.gameObject.activeInHierarchy == false;

        public void Step()
        {
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                // Ready slots blink. Every other state has its blink cleared in the branches
                // below.
                if (_cellConditions[i].Value == 3)
                    _view.SetBlink(i, true);
                else if (_cellConditions[i].Value == 2)
                {
                    // Remaining ticks are the duration minus the ticks elapsed since the start.
                    // For example, a 30 s job (300,000,000 ticks) started 12 s ago has 180,000,000
                    // ticks left, which is shown as 18 s.
                    var delta = _cellDurations[i].Value -
                                (DateTime.Now.Ticks - _cellTimestamps[i].Value);
                    if (delta <= 0)
                    {
                        // The slot turns ready. Its duration is zeroed after it is redrawn, so
                        // ProcessesCount stops counting it. The continue skips the blink reset,
                        // letting the ready slot begin blinking on the next Step.
                        _cellConditions[i].Value = 3;
                        RefreshSlot(i);
                        _updateTree.Fire();
                        _cellDurations[i].Value = 0;
                        continue;
                    }
                    else
                    {
                        var seconds = (int) (delta / TimeSpan.TicksPerSecond);
                        _view.SetTimer(i, seconds);

                        // The speed-up price follows the whole seconds still left, so it drops as
                        // the timer runs down.
                        _speedUpCost[i] = Cost.GetInt(seconds);
                        _view.SetCostSpeedUp(i, _speedUpCost[i]);
                    }

                    _view.SetBlink(i, false);
                }
                else
                    _view.SetBlink(i, false);
            }
        }

        private void Refresh()
        {
            _view.Refresh(_instance.StorageInput);
            _view.Refresh(_instance.StorageOutput);
            RefreshPanel();
        }

        private void OnDropZone()
        {
            OnDrag(FindEmptyOrFirst(_instance.StorageInput), _instance.StorageInput);
            _view.InputStorageInteractableClick();
            _updateTree.Fire();
        }

        /// <summary>
        /// Shows the recipe for the ingredient in input cell 0, or clears the recipe view when that
        /// cell is empty.
        /// </summary>
        private void RefreshPanel()
        {
            if (_instance.StorageInput.Cells[0].Thing == null)
            {
                _view.ResetRecipe();
                return;
            }

            var recipe = GetRecipe();
            _view.SetRecipe(recipe);
            _view.UpdateInteractable(recipe);
        }

        /// <summary>
        /// Draggable items are the first consumed item of each recipe, so _items[i] lines up with
        /// Recipes[i]. FilterClick relies on this alignment.
        /// </summary>
        private void RefreshAvailableItems()
        {
            _items = new Item[_instance.Recipes.Length];
            for (var i = 0; i < _items.Length; i++)
                _items[i] = _instance.Recipes[i].Consume[0].Item;
            _dragInventoryManager.SetAvailableItems(_items);
        }

        /// <summary>
        /// Decides whether an item may be put into a cell. Nothing may go into the output storage.
        /// An occupied input cell accepts only the selected cell's item, and only while a recipe is
        /// active.
        /// </summary>
        private bool PutFilter(Cell cell, int index, CellContainer storage)
        {
            if (_instance != null)
            {
                if (storage != null && storage.Storage.Uid == _instance.StorageOutput.Uid)
                    return false;

                if (storage != null && storage.Storage.Uid == _instance.StorageInput.Uid && cell != null)
                    if (cell.Thing != null)
                    {
                        if (_instance.Manufacture.Recipe == null)
                            return false;

                        var anotherCell = storage.Storage.Selected;
                        // The selected cell must hold the same item uid as the target cell, so two
                        // different ingredients are never merged.
                        if (anotherCell == null || anotherCell.Thing == null ||
                            anotherCell.Thing.Uid.Uid != cell.Thing.Uid.Uid)
                            return false;

                        if (cell.Thing == null)
                            return true;
                        // The merge is refused if it would overflow a stack. For example, 7 in the
                        // cell plus 5 selected gives 12, which is rejected when StackSize is 10.
                        if (cell.Quantity + anotherCell.Quantity > anotherCell.Thing.StackSize)
                            return false;
                    }
            }

            return true;
        }

        /// <summary>
        /// Decides whether a cell may be clicked. Stations without recipes block every click, and
        /// the output storage is never clickable.
        /// </summary>
        private bool FilterClick(Cell cell, int index, CellContainer storage)
        {
            if (_instance.Recipes.Length == 0)
                return false;

            if (_instance != null && _instance.StorageOutput != null)
            {
                if (storage != null && storage.Storage.Uid == _instance.StorageOutput.Uid)
                    return false;

                if (storage != null && storage.Storage.Uid == _instance.StorageInput.Uid && cell != null)
                    if (cell.Thing != null)
                    {
                        var containItem = false;
                        var indexItem = 0;
                        // Looks for the clicked item among the recipe ingredients. The matching
                        // position doubles as the recipe index because _items follows Recipes.
                        for (var i = 0; i < _items.Length; i++)
                            if (cell.Thing.Uid == _items[i].Uid)
                            {
                                containItem = true;
                                indexItem = i;
                                break;
                            }

                        // The active recipe is switched as a side effect of the click test. The
                        // click itself is allowed only when the item is an ingredient.
                        _instance.Manufacture.Recipe = _instance.Recipes[indexItem];
                        _view.UpdateInteractable(_instance.Manufacture.Recipe);
                        return containItem;
                    }
            }

            return true;
        }

        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        /// <summary>
        /// Runs only after the selection manager accepts the drag and an item is actually in the
        /// target cell. It then counts a statistic named "&lt;station&gt;.Input.&lt;item uid&gt;"
        /// and shows the matching recipe.
        /// </summary>
        private void OnDrag(int index, IStorage storage)
        {
            if (!_selection.OnDrag(index, storage))
                return;

            if (storage.Cells[index].Thing == null)
                return;

            var name = _instance.Name + ".Input." + storage.Cells[index].Thing.Uid.Uid;
            _statisticsInc.Fire(name);
            SetRecipe();
        }

        /// <summary>
        /// The panel works with a single input cell, so drops always target cell 0.
        /// </summary>
        private int FindEmptyOrFirst(IStorage storage)
        {
            return 0;
        }

        private void SetRecipe()
        {
            var recipe = GetRecipe();
            _view.SetRecipe(recipe);
        }

        /// <summary>
        /// Finds the recipe whose first consumed item is the item in input cell 0. The comparison
        /// is by item reference, not by uid. Callers reach it only when that cell holds an item
        /// that is some recipe's first ingredient.
        /// </summary>
        private StationRecipe GetRecipe()
        {
            var thing = _instance.StorageInput.Cells[0].Thing;

            var index = -1;
            for (var i = 0; i < _instance.Recipes.Length; i++)
                if (_instance.Recipes[i].Consume[0].Item == thing)
                {
                    index = i;
                    break;
                }

            return _instance.Recipes[index];
        }

        /// <summary>
        /// Collects a slot's output into the container. When space is short, a popup opens with the
        /// same collect step as its action, so the player can still confirm.
        /// </summary>
        private void OnCollect(int index)
        {
            var cell = _instance.StorageOutput.Cells[index];
            if (cell.Thing == null)
                return;

            if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
            {
                _transitions.NotEnoughSpaceOpen.Fire(new Action[] {() => OnExtend(cell, index)});
                return;
            }

            OnExtend(cell, index);
        }

        /// <summary>
        /// Hands the item to the add-item signal by uid and amount. It then refreshes the selection
        /// and the draggable item list before clearing the slot.
        /// </summary>
        private void OnExtend(Cell cell, int index)
        {
            _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);

            _selection.Refresh();
            RefreshAvailableItems();
            OnExtendBase(cell, index);
        }

        private void OnExtendBase(Cell cell, int index)
        {
            // The quantity and icon are read before cell.Reset, which clears the cell. They feed
            // the "+N" hint shown over the slot.
            var suffix = "+" + cell.Quantity;
            var icon = cell.Thing.Icon;

            cell.Reset();
            _instance.StorageOutput.Fire();

            // A collected slot returns to open (1), ready for the next cook. SetNext then moves
            // the persisted pointer off this slot.
            _cellConditions[index].Value = 1;
            _view.ShowHint(index, suffix, icon);

            RefreshSlot(index);
            Refresh();
            
            SetNext();
        }

        /// <summary>
        /// Returns the whole stack in input cell 0 to the container and empties the cell. The
        /// inventory drag list is then redrawn.
        /// </summary>
        private void OnBack()
        {
            var cell = _instance.StorageInput.Cells[0];
            _container.Put(cell.Thing.Uid, cell.Quantity);
            cell.Reset();
            Refresh();
            _dragInventoryManager.Refresh();
        }

        private void OnCook()
        {
            // Cooking uses the first open slot. With none open, a popup explains why, following
            // GetCondition's priority of buy, then take, then in progress.
            var index = FindEmpty();
            if (index == -1)
            {
                var condition = GetCondition();
                switch (condition)
                {
                    case Condition.CanTake:
                        ShowPopup("CanTakeItem");
                        break;
                    case Condition.CanBuy:
                        ShowPopup("CanBuySlot");
                        break;
                    case Condition.InProgress:
                        ShowPopup("ItemInProgress");
                        break;
                }
                
                return;
            }
            
            // Before the first concurrent job starts, the processes manager's limit is checked.
            // When ProcessesCount is 0, no slot is currently timing. For "FishFried" this check is
            // applied only from tutorial step 5 on.
            if (_instance.Manufacture.Recipe.Result[0].Thing.Uid == "FishFried")
            {
                if (_tutorialManager.CurrentTutorial() >= 5)
                {
                    if (ProcessesCount() == 0)
                    {
                        if (_processesManager.IsLimit())
                        {
                            _processesManager.ShowNeedMore();
                            return;
                        }
                    }
                }
            }
            else
            {
                if (ProcessesCount() == 0)
                {
                    if (_processesManager.IsLimit())
                    {
                        _processesManager.ShowNeedMore();
                        return;
                    }
                }
            }

            // The whole input stack is consumed whatever its quantity. The result is written into
            // the output slot immediately, and state 2 keeps it from being collected until the
            // timer ends.
            _instance.StorageInput.Cells[0].Reset();
            var recipe = _instance.Manufacture.Recipe;
            _instance.StorageOutput.Cells[index].Set(recipe.Result[0].Item, recipe.Result[0].Amount);

            _cellConditions[index].Value = 2;
            var durationSeconds = recipe.Duration;
            
            var name = _instance.Name + ".Cook." + recipe.Result[0].Thing.Uid;
            _statisticsInc.Fire(name);
            
            // The recipe duration is in seconds and is stored as ticks, so 45 s becomes
            // 450,000,000 ticks. The start is stored as the current wall-clock tick.
            _cellDurations[index].Value = durationSeconds * TimeSpan.TicksPerSecond;
            _cellTimestamps[index].Value = DateTime.Now.Ticks;

            // This runs after the duration is stored, so ProcessesCount already includes the new
            // slot when the tracked process is chosen.
            RefreshProcessesOnCook(index);
            
            Refresh();
            RefreshSlot(index);

            SetNext();
            _view.UpdateTree();
        }
        
        private void OnBuy(int index)
        {
            _index = index;
            // Asks for dublons at the current slot price. OnEnoughOnBuy runs only once the
            // subtraction goes through, and the statistic key ends in ".buy_craft_cell".
            _dublonSignals.DublonSubtract.Fire(GetCost(), OnEnoughOnBuy, null, _instance.Name + ".buy_craft_cell");
        }

        /// <summary>
        /// Dublon success callback. It opens the slot remembered in _index and shows the price of
        /// the next locked slot.
        /// </summary>
        private void OnEnoughOnBuy()
        {
            _cellConditions[_index].Value = 1;

            RefreshSlot(_index);

            _view.SetCostBuyCells(GetCost(), true);
        }

        private void OnSpeedUp(int index)
        {
            _index = index;
            // Charges the speed-up price last computed by Step for this slot.
            _dublonSignals.DublonSubtract.Fire(_speedUpCost[index], OnEnoughOnSpeedUp, null, _instance.Name + ".speedup_craft_cell");
        }

        private void OnEnoughOnSpeedUp()
        {
            // This must run while the slot still has its duration, because the tracked process is
            // found from the slot's remaining time.
            RefreshProcessesOnSpeedUp(_index);

            _cellConditions[_index].Value = 3;
            RefreshSlot(_index);
            _cellDurations[_index].Value = 0;
            SetNext();
        }

        private void ShowPopup(string key)
        {
            _transitions.Alert.Fire(key);
        }

        #region SLOTS

        private void RefreshSlots()
        {
            // The view and _speedUpCost are sized for exactly four slots, so any other count from
            // the station data is rejected at once.
            if (_cellConditions.Length != 4)
                throw new Exception($"[StationBonfireManager] RefreshSlots - длина массива задана неправильно!");

            for (var i = 0; i < _cellConditions.Length; i++)
                RefreshSlot(i);
        }

        /// <summary>
        /// Draws one slot from its state. Locked and open slots show no item. Cooking and ready
        /// slots show the output cell's item, its quantity and an upper-cased localized "Take"
        /// label.
        /// </summary>
        private void RefreshSlot(int index)
        {
            var cell = (int) _cellConditions[index].Value;
            _view.RefreshSlot(index, cell);

            switch (cell)
            {
                case 0:
                case 1:
                    _view.ResetItem(index);
                    break;
                case 2:
                case 3:
                    var result = _instance.StorageOutput.Cells[index];
                    var take = _localizationManager.Get("Buttons.Take").ToUpper();
                    _view.SetItem(index, result.Thing, result.Quantity, take);
                    break;
            }
        }

        #endregion

        #region PROCESSES

        /// <summary>
        /// The processes manager tracks a single job per station: the slot with the most time left.
        /// When the first slot starts, it gets the job. When a new slot outlasts the others, the
        /// previous longest is removed and the new one started.
        /// </summary>
        private void RefreshProcessesOnCook(int index)
        {
            if (ProcessesCount() == 1)
            {
                StartProcess(index);
            }
            else
            {
                var orderMax = FindByOrded(0);
                D.Plain("Max = " + orderMax).Green.Log();
                if (index == orderMax)
                {
                    var orderSecond = FindByOrded(1);
                    D.Plain("Second = " + orderSecond).Green.Log();
                    DeleteProcess(orderSecond);
                    StartProcess(orderMax);
                }
            }
        }

        /// <summary>
        /// On a speed-up, the lone job is removed. If the sped-up slot was the longest, its job is
        /// replaced by the next longest. A shorter slot is not tracked, so nothing changes.
        /// </summary>
        private void RefreshProcessesOnSpeedUp(int index)
        {
            if (ProcessesCount() == 1)
            {
                DeleteProcess(index);
            }
            else
            {
                int orderMax = FindByOrded(0);
                D.Plain("Max = " + orderMax).Green.Log();
                if (index == orderMax)
                {
                    var orderSecond = FindByOrded(1);
                    D.Plain("Second = " + orderSecond).Green.Log();
                    DeleteProcess(orderMax);
                    StartProcess(orderSecond);
                }
            }
        }

        /// <summary>
        /// Returns the slot ranked at the given position by remaining time, longest first. For
        /// example, remaining times [5, 20, 0, 12] rank as slots 1, 3, 0, 2. Equal times resolve to
        /// the lowest slot index, so rank 0 and rank 1 can name the same slot.
        /// </summary>
        private int FindByOrded(int index)
        {
            var delta = new long[_cellDurations.Length];

            for (var i = 0; i < delta.Length; i++)
            {
                delta[i] = _cellDurations[i].Value -
                           (DateTime.Now.Ticks - _cellTimestamps[i].Value);
            }

            var order = delta.OrderByDescending(t => t).ToArray();
            var select = order[index];
            for (int i = 0; i < delta.Length; i++)
            {
                if (delta[i] == select)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Passes the remaining time in whole seconds. Integer division truncates, so 18.7 s
        /// becomes 18.
        /// </summary>
        private void StartProcess(int index)
        {
            var delta = _cellDurations[index].Value -
                        (DateTime.Now.Ticks - _cellTimestamps[index].Value);
            _processesManager.StartProcess(delta / TimeSpan.TicksPerSecond);
        }

        /// <summary>
        /// Identifies the job to remove by its remaining whole seconds, computed the same way as in
        /// StartProcess.
        /// </summary>
        private void DeleteProcess(int index)
        {
            var delta = _cellDurations[index].Value -
                        (DateTime.Now.Ticks - _cellTimestamps[index].Value);

            _processesManager.RemoveProcessByTime(delta / TimeSpan.TicksPerSecond);
        }

        /// <summary>
        /// Counts slots whose duration is nonzero. Durations are zeroed when a slot finishes or is
        /// sped up, so this is the number of slots still timing.
        /// </summary>
        private int ProcessesCount()
        {
            var count = _cellDurations.Count(t => t.Value != 0);
            return count;
        }

        #endregion

        private int FindEmpty()
        {
            var index = -1;
            for (var i = 0; i < _cellConditions.Length; i++)
                if (_cellConditions[i].Value == 1)
                {
                    index = i;
                    break;
                }

            return index;
        }

        /// <summary>
        /// Checked in order: any locked slot gives CanBuy first, then any ready slot gives CanTake.
        /// Only when every slot is cooking does it report InProgress.
        /// </summary>
        private Condition GetCondition()
        {
            for (int i = 0; i < _cellConditions.Length; i++)
                if (_cellConditions[i].Value == 0)
                    return Condition.CanBuy;

            for (int i = 0; i < _cellConditions.Length; i++)
                if (_cellConditions[i].Value == 3)
                    return Condition.CanTake;

            return Condition.InProgress;
        }

        private void SetData()
        {
            // The entries are picked by key substring and keep the order of the station's Data,
            // which must list them slot by slot so the three arrays line up. The "Recipie" entry
            // must exist, otherwise First throws.
            _cellConditions = _instance.Data.Where(d => d.Key.Contains("Cell")).ToArray();
            _cellTimestamps = _instance.Data.Where(d => d.Key.Contains("Timestamp")).ToArray();
            _cellDurations = _instance.Data.Where(d => d.Key.Contains("Duration")).ToArray();
            
            _recipe = _instance.Data.First(d => d.Key == "Recipie");
        }

        private void SetNext()
        {
            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 3)
                {
                    _recipe.Value = i;
                    return;
                }
            }

            // With no ready slot, the cooking slot with the smallest remaining time wins. For
            // example, remaining 40 s on slot 0 and 15 s on slot 2 picks 2; with nothing cooking
            // the value stays -1.
            long delta = long.MaxValue;
            int index = -1;

            for (var i = 0; i < _cellConditions.Length; i++)
            {
                if (_cellConditions[i].Value == 2)
                {
                    var temp = _cellDurations[i].Value -
                                (DateTime.Now.Ticks - _cellTimestamps[i].Value);
                    if (temp < delta)
                    {
                        delta = temp;
                        index = i;
                    }
                }
            }
            
            _recipe.Value = index;
        }

        private enum Condition
        {
            CanBuy,
            CanTake,
            InProgress
        }

        /// <summary>
        /// Opens the alert, not-enough-space and yes/no popups through the windows controller, each
        /// typed by the argument it receives.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpaceOpen;
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesVideo;
            
            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
                NotEnoughSpaceOpen = window.Window<NotEnoughSpacePopupManager, Action[]>();
                YesVideo = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
            }
        }
    }
}
