/*
 * Decides whether the player may go to an island by checking that island's requirement list
 * against built constructions and stored items. Requirements come from the IslandRequired data.
 * Construction entries are checked through the Builder and item entries against the StackContainer
 * count. The first unmet entry decides which popup opens, and the method then returns false. An
 * unbuilt boat gets its own window; any other miss opens the requirement window with the full
 * list, the island model and the missing entry.
 */
namespace Survival.Islands
{
	using Acme.Gui.Controllers;
	using Acme.Gui.Signals;
	using UnityEngine;
	using Construct.Controllers;
	using Containers.Controllers;
	using View.Windows.Managers;

	public class IslandCheckConditions
	{
		public IslandCheckConditions(Builder builder, WindowsController windows, Data.IslandRequired required, StackContainer container)
		{
			this._builder = builder;
			this._windows = windows;
			this._required = required;
			this._container = container;
		}

		public bool CheckRequirements(Data.IslandModel model)
		{
			var index = model.Index;
			var requirements = this._required.GetRequirements(index);
			// Missing requirements let the check pass: archipelago 0 passes silently, any other
			// island also logs an error.
			if (requirements == null)
			{
				if (index.Archipelago == 0)
				{
					return true;
				}
				Debug.LogError("[IslandCheckConditions] can't find requirements for island " + index.ToString());
				return true;
			}
			var notMatch = default(Data.IslandRequiredModel.Requirement);
			// Entries are checked in list order and the loop stops at the first unmet one, so only
			// that entry reaches the popup; an item entry with Count 3 fails when the container
			// holds 2.
			foreach (var requirement in requirements.Requirements)
			{
				if (requirement.Constructions)
				{
					if (this._builder.IsBuild(requirement.Uid, requirement.Count))
					{
						continue;
					}
					notMatch = requirement;
					break;
				}
				if (this._container.Count(requirement.Uid) < requirement.Count)
				{
					notMatch = requirement;
					break;
				}
			}
			if (notMatch == null)
			{
				return true;
			}
			// A boat not built yet has a popup of its own that leads to building it.
			if (notMatch.Constructions && notMatch.Uid == Boat)
			{
				this._noBoatWindow = this._windows.Window<NoBoatWindowManager, string>();
				this._noBoatWindow.Fire("NoBoat");
				return false;
			}
			this._conditionsWindow = this._windows.Window<RequestManager, DataForRequirementWindow>();
			this._conditionsWindow.Fire(new DataForRequirementWindow(requirements, model, notMatch));
			return false;
		}

		/// <summary>
		/// Passes straight through to the IslandRequired data; no requirement check is made here.
		/// </summary>
		public Data.IslandRequiredModel.CostModel GetCost(Data.Index island)
		{
			return this._required.GetCost(island);
		}

		private const string Boat = "Boat";

		private readonly Builder _builder;
		
		private readonly WindowsController _windows;
		
		private readonly StackContainer _container;
		
		private Data.IslandRequired _required;
		
		private OpenSignal<NoBoatWindowManager, string> _noBoatWindow;
		
		private OpenSignal<RequestManager, DataForRequirementWindow> _conditionsWindow;
		
		public class DataForRequirementWindow
		{
			public DataForRequirementWindow(Data.IslandRequiredModel requirements, Data.IslandModel model, Data.IslandRequiredModel.Requirement need)
			{
				this.Requirements = requirements;
				this.Model = model;
				this.Need = need;
			}
			
			public Data.IslandRequiredModel Requirements;
			
			public Data.IslandModel Model;
			
			public Data.IslandRequiredModel.Requirement Need;
		}
	}
}
