/*
 * Runs one placed station from its description and its saved long entries. The constructor
 * branches on the kind. For most kinds it takes the storages, subscribes to them, builds a
 * manufacture, fabric or collector over their cells and restores the saved recipe. Chests keep
 * only a storage, and lottery boxes only set timing entries. Storage changes recompute whether any
 * cell holds items and raise OnStoregesState when that changes. Refresh must be called with a
 * current tick timestamp to advance production by the elapsed time, and Unlisten undoes the
 * storage subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Containers;
using Containers.Models;
using Manufactures;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Things.Models;
using UnityEngine;

namespace Survival.Models
{
	public class StationInstance
	{
		public enum StoragesStateEnum
		{
			None,
			Empty,
			FilledOut
		}

		public event Action<StationInstance.StoragesStateEnum> OnStoregesState;
		/// <summary>
		/// Refresh sets this when the recipe becomes actual and clears it when the recipe stops,
		/// and while it is set OnPutItem starts no further process.
		/// </summary>
		bool _isStart = false;
		/// <summary>
		/// The step count at the end of the last Refresh, used to work out the remaining time when
		/// production stops early.
		/// </summary>
		int _calculateSteps;
		public int CalculateSteps{get => _calculateSteps;}
		public readonly string Uid;
		readonly Station _station;
		public readonly IStorage StorageInput;
		public readonly IStorage StorageOutput;
		public readonly LongEntry[] Data;
		private readonly AnalyticsManager _analitics;
		private readonly StatisticsAdd _statisticsAdd;
		private readonly ProcessesManager _processesManager;
		public readonly IManufacture Manufacture;
		public readonly Heat Heat;
		private readonly AddItem _addItem;
		/// <summary>
		/// These two are the saved entries keyed "Timestamp" and "Recipie". Either is null when
		/// Data lacks it, and writes to them change Data directly.
		/// </summary>
		readonly LongEntry _timestamp;
		readonly LongEntry _currentReciept;

		StoragesStateEnum _storageState;

		#region info
		public string Name
		{
			get
			{
				return _station.Uid;
			}
		}

		public string Kind
		{
			get
			{
				return _station.Kind;
			}
		}

		public StationRecipe[] Recipes
		{
			get
			{
				return _station.Recipes;
			}
		}

		public StationUpgrade[] Upgrades
		{
			get
			{
				return _station.Upgrades;
			}
		}

		public int[] Costs
		{
			get
			{
				return _station.SlotCosts;
			}
		}

		public StoragesStateEnum StoragesState
        {
			get
            {
				return _storageState;
			}
			private set
            {
                if (_storageState != value)
                {
					_storageState = value;
					OnStoregesState?.Invoke(value);
				}
			}
        }
        #endregion

        public StationInstance(string uid, Station station, IStorage[] storage, LongEntry[] data, AnalyticsManager analitics, CollectItems collectItems, StatisticsAdd statisticsAdd, ProcessesManager processesManager, AddItem addItem)
		{
			Uid = uid;
			Data = data;
			_analitics = analitics;
			_statisticsAdd = statisticsAdd;
			_processesManager = processesManager;
			_addItem = addItem;
			_station = station;

			// SingleOrDefault throws if more than one entry has the key.
			_timestamp = Data.SingleOrDefault(x => x.Key == "Timestamp");
			_currentReciept = Data.SingleOrDefault(f => f.Key == "Recipie");

			switch (station.Kind)
			{
				case "Manufacture":
					StorageInput = storage[0];
					StorageOutput = storage[1];

					// Input changes go through OnPutItem, which may start a process, while output
					// changes only update the storage state. CheckFill runs now so that SetReciept
					// sees a current state.
					StorageInput.Listen(OnPutItem);
					StorageOutput.Listen(CheckFill);
					CheckFill();
				
					var manufacture = new Manufacture(Name, _analitics, OnCraft)
					{
						Input = StorageInput.Cells,
						Output = StorageOutput.Cells,
						Progress = Data.SingleOrDefault(x => x.Key == "Progress")
					};

					Manufacture = manufacture;

					SetReciept();

					break;
				case "StationBonfire":
					StorageInput = storage[0];
					StorageOutput = storage[1];

					StorageInput.Listen(CheckFill);
					StorageOutput.Listen(CheckFill);

					Manufacture = new Manufacture(Name, _analitics, OnCraft)
					{
						Input = StorageInput.Cells,
						Output = StorageOutput.Cells
					};

					// A zero "Cell0" marks a fresh station: the first cell is opened with 1 and
					// the recipe entry is set to -1, which selects no recipe.
					var cell0 = Data.Single(x => x.Key == "Cell0");

                    if (cell0.Value == 0)
                    {
						cell0.Value = 1;
						Data.Single(x => x.Key == "Recipie").Value = -1;
                    }

					// The first input cell holds a stack of one.
					StorageInput.Cells[0].SetStackSize(1);

					break;
                case "StationUpgradable":

					StorageInput = storage[0];
					StorageOutput = storage[1];

					StorageInput.Listen(CheckFill);
					StorageOutput.Listen(CheckFill);

					Manufacture = new Manufacture(Name, _analitics, OnCraft)
					{
						Input = StorageInput.Cells,
						Output = StorageOutput.Cells
					};

					 var firstCell = Data.Single(x => x.Key == "Cell0");

					if (firstCell.Value == 0)
					{
						firstCell.Value = 1;
						Data.Single(x => x.Key == "Recipie").Value = -1;
					}

					StorageInput.Cells[0].SetStackSize(1);

					// A cell entry of -1 is closed, and the open count assumes four cells.
					// Example: with Slots = 2 and no cell closed, 4 differs from 2, so the entries
					// at positions 2 and 3 become -1. This only closes cells.
					var cells = Data.Where(x => x.Key.Contains("Cell")).ToArray();
					var countClosedCells = cells.Count(x => x.Value == -1);
					var countOpenCells = 4 - countClosedCells;

                    if (countOpenCells != station.Slots)
                    {
						for (int i = 0; i < cells.Length; i++)
						{
							if (i >= station.Slots)
								cells[i].Value = -1;
						}
					}					
					break;
                case "Christmas":
					StorageInput = storage[0];
					StorageOutput = storage[1];

					StorageInput.Listen(CheckFill);
					StorageOutput.Listen(CheckFill);
					CheckFill();

					Manufacture = new Manufacture(Name, _analitics, OnCraft)
					{
						Input = StorageInput.Cells,
						Output = StorageOutput.Cells
					};

					SetReciept();
					break;
				// Chests keep only their first storage as input, with no manufacture and no
				// listeners.
				case "Chest": 		
				case "ChestExtendable":  
					StorageInput = storage[0];
					break;
				case "Fabric":
					StorageOutput = storage[0];
					
					StorageOutput.Listen(CheckFill);
					CheckFill();

					var fabric = new Manufactures.Fabric(Name, _analitics)
					{
						Output = StorageOutput.Cells,
						Progress = Data.SingleOrDefault(x => x.Key == "Progress")
					};

					Manufacture = fabric;

					SetReciept();

					break;
				case "Collector":
					StorageOutput = storage[0];

					StorageOutput.Listen(CheckFill);
					CheckFill();

					var collector = new Manufactures.Collector(Name, _analitics)
					{
						Output = StorageOutput.Cells,
						Progress = Data.SingleOrDefault(x => x.Key == "Progress")
					};

					// Collected items reach this collector only when the event's uid matches this
					// instance's Uid.
					collectItems.Listen((u, item, count) =>
					{
						if(u == Uid)
						{
							collector.OnCollect(item, count);
						}
					});

					Manufacture = collector;

					SetReciept();

					break;
				case "LotteryBox":
					// First throws when no entry has the key "Duration", and _timestamp must exist
					// here. The timestamp is set to the current local ticks only on first use.
					data.First(x => x.Key == "Duration").Value = 1800000000;

					if (_timestamp.Value == 0)
						_timestamp.Value = DateTime.Now.Ticks;

					break;
				default:
					break;
			}
		}

		void OnPutItem()
        {
			// At the process limit, the input is handed back to the backpack and the need-more
			// prompt is shown instead of a process starting.
			if (_processesManager.IsLimit())
            {
				ReturnItemsToBackPack();
				_processesManager.ShowNeedMore();
				return;
            }

			CheckStorages(StorageInput, StorageOutput);

			if (Manufacture.RecipeIsActual() && !_isStart)
			{
			     // The process lasts the recipe duration times the steps the inputs allow.
			     _processesManager.StartProcess(Manufacture.Duration * Manufacture.CalculateSteps());
            }
		}

		public void Unlisten()
		{
			// Removes the storage listeners attached in the constructor.
			switch (_station.Kind)
			{
				case "Manufacture":
					if (StorageInput == null || StorageOutput == null) return;
					StorageInput.Unlisten(OnPutItem);
					StorageOutput.Unlisten(CheckFill);
					break;
				case "StationBonfire":
					if (StorageInput == null || StorageOutput == null) return;
					StorageInput.Unlisten(CheckFill);
					StorageOutput.Unlisten(CheckFill);
					break;
				case "StationUpgradable":
					if (StorageInput == null || StorageOutput == null) return;
					StorageInput.Unlisten(CheckFill);
					StorageOutput.Unlisten(CheckFill);
					break;
				case "Christmas":
					if (StorageInput == null || StorageOutput == null) return;
					StorageInput.Unlisten(CheckFill);
					StorageOutput.Unlisten(CheckFill);
					break;
				case "Fabric":
					if (StorageOutput == null) return;
					StorageOutput.Unlisten(CheckFill);
					break;
				case "Collector":
					if (StorageOutput == null) return;
					StorageOutput.Unlisten(CheckFill);
					break;
			}
		}

		/// <summary>
		/// Only the kinds listed update the storage state; for other kinds the call has no effect.
		/// </summary>
		void CheckFill()
		{
			switch (_station.Kind)
			{
				case "Manufacture":
					CheckStorages(StorageInput, StorageOutput);
					break;
				case "Christmas":
					CheckStorages(StorageInput, StorageOutput);
					break;
				case "Fabric":
					CheckStorages(StorageOutput);
					break;
				case "Collector":
					CheckStorages(StorageOutput);
					break;
			}
		}

		void ReturnItemsToBackPack()
        {
			foreach (var cell in StorageInput.Cells)
			{
				// Each occupied cell fires AddItem with its thing uid and quantity before the cell
				// is emptied.
				if (cell.Thing != null)
					_addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);

				cell.Remove(cell.Quantity);
			}
		}

		void OnCraft(string uid, int amount)
		{
			// Crafted results are counted under the statistic "craft.item." followed by the uid.
			_statisticsAdd.Fire("craft.item." + uid, amount);
		}

		/// <summary>
		/// With a saved recipe entry, the saved index is applied only when the storages are
		/// FilledOut, so an empty station keeps no restored recipe. Without that entry, recipe 0 is
		/// chosen.
		/// </summary>
		public void SetReciept()
        {
			if (_currentReciept != null)
			{
				if(StoragesState == StoragesStateEnum.FilledOut)
					SetRecipe((int)_currentReciept.Value);
			}
			else
				SetRecipe(0);
		}

		/// <summary>
		/// Stops at the first non-empty cell, giving FilledOut. Otherwise the result is Empty,
		/// including when no storages are passed.
		/// </summary>
		void CheckStorages(params IStorage[] storages)
		{
			foreach (var storage in storages)
			{
				foreach (var cell in storage.Cells)
				{
					if (!cell.IsEmpty()) //если хоть одна ячейка не пуста
					{
						StoragesState = StoragesStateEnum.FilledOut;
						return;
					}
				}
			}
			StoragesState = StoragesStateEnum.Empty;
		}

		/// <summary>
		/// Runs the same test as CheckStorages but writes the field directly, so OnStoregesState is
		/// not raised. It returns the result.
		/// </summary>
		public StoragesStateEnum IsEmptyStorages(params IStorage[] storages)
        {
            foreach (var storage in storages)
            {
                foreach (var cell in storage.Cells)
                {
                    if (!cell.IsEmpty()) //если хоть одна ячейка не пуста
                    {
						_storageState = StoragesStateEnum.FilledOut;
						return StoragesStateEnum.FilledOut;
                    }
  
                }
            }
			_storageState = StoragesStateEnum.Empty;
			return StoragesStateEnum.Empty;
		}

		public void Refresh(long timestamp)
		{
			// A zero saved timestamp is first set to the given one, which gives zero elapsed time
			// on the first call.
			if (_timestamp.Value == 0)
				_timestamp.Value = timestamp;

			var delta = (int)(timestamp - _timestamp.Value);
			// A timestamp earlier than the saved one counts as no time passed. Example: saved 1000
			// and given 1500 gives 500, and given 900 gives 0.
			delta = delta >= 0 ? (int)delta : 0;

			if (!Manufacture.RecipeIsActual())
			{
				if (Manufacture.Recipe != null)
				{
					if (_isStart)
					{
						_isStart = false;

						// The process to remove is identified by its remaining time: the steps
						// left after the current one times the duration, plus the current step's
						// Estimaged. Example: 3 steps of 120 with 40 gives 2*120+40 = 280.
						var tuneDuration = (_calculateSteps - 1) * Manufacture.Duration + Manufacture.Estimaged;
						UnityEngine.Debug.Log("остаток=" + tuneDuration);
						_processesManager.RemoveProcessByTime(tuneDuration);
					}

					Manufacture.Reset();
				}
			}
			else
			{
				if (!_isStart)
				{
					_isStart = true;

					// The start statistic is named after the station uid, ".Start." and the first
					// result's thing uid.
					string nameProcess = Name + ".Start." + Manufacture.Recipe.Result[0].Thing.Uid;
					_statisticsAdd.Fire(nameProcess, 1);
				}
			}

			// Execution runs before the step count is recomputed. The timestamp is saved last, so
			// the next call measures from here.
			Execute(delta);
			_calculateSteps = Manufacture.CalculateSteps();
			_timestamp.Value = timestamp;
		}

		public void SetRecipe(int index)
		{
			if (_currentReciept != null)
			{
				// The index is stored even when out of range. Only in-range indices change the
				// manufacture's recipe, so -1 leaves it as it is.
				_currentReciept.Value = index;
			}

			if (index >= Recipes.Length  || index < 0)
				return;

			Manufacture.Recipe = Recipes[index];
		}

		void Execute(int delta)
		{
			if (!Manufacture.RecipeIsActual() || Manufacture == null) return;

			if (Heat != null)
			{
				// With Heat, the time advanced is capped by the heat amount, and the time actually
				// spent is consumed from it.
				var spentTime = Manufacture.Execute(Mathf.Min(Heat.Amount, delta));
				Heat.Consume(spentTime);
			}
			else
				Manufacture.Execute(delta);
		}

		public void AddTime(long time)
		{
			// Adds the amount to every entry whose key contains "Timestamp", which lengthens each
			// such timer's remaining time by that much.
			var timeEntries = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();

			for (int i = 0; i < timeEntries.Length; i++)
			{
				timeEntries[i].Value += time;
			}
		}

		public long GetTime(int indexCell)
        {
			// Returns the entry at indexCell among those whose key contains "Timestamp", in Data
			// order, or -1 when there are none. An index past the end throws.
			LongEntry[] timeIngridient = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
            if (timeIngridient != null && timeIngridient.Length > 0)
                return timeIngridient[indexCell].Value;
			return -1;
		}

		public int GetAmountCells()
        {
			// Counts the entries whose key contains "Duration".
			var timeDurations = Data.Where(le => le.Key.Contains("Duration")).ToArray();
			return timeDurations.Length;

		}

		public long GetRemainingTimeInSeconds(int indexCell)
		{
			var tuneDuration = Data.Where(le => le.Key.Contains("Timestamp")).ToArray();
			var duration = Data.Where(le => le.Key.Contains("Duration")).ToArray();
			// Remaining seconds are the cell's duration minus the ticks since its timestamp,
			// divided by ticks per second, and turn negative once the duration has passed.
			// Example: a duration of 600,000,000 started 100,000,000 ticks ago gives 50.
			if (tuneDuration != null && tuneDuration.Length > 0 && duration != null && duration.Length > 0)
                return (duration[indexCell].Value - (DateTime.Now.Ticks - tuneDuration[indexCell].Value))/ TimeSpan.TicksPerSecond;
			return -1;
		}

		public string GetItemInOutput(int index)
        {
			if (StorageOutput == null) return string.Empty;
            // An out-of-range index throws inside the try, and that is logged and returns an empty
            // string, the same result as an empty cell or no output storage.
            try
            {
				if (StorageOutput.Cells[index] != null && StorageOutput.Cells[index].Thing != null)
				{
					return StorageOutput.Cells[index].Thing.Uid.Uid;
				}
			}
            catch (Exception ex)
            {
				Debug.LogError(ex.Message);
				return string.Empty;
            }

			return string.Empty;
		}
	}
}
