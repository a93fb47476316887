/*
 * Wraps an injected IStorage with inventory queries and commands: membership by item type, string
 * id or use class, first empty slot, fullness, clearing, deselection and change subscriptions.
 * Every call reads the storage's current Cells array, so results follow its present size and
 * contents.
 */
using System;
using Things.Enums;
using System.Linq;

using Things.Models;

using Containers.Models;
using Zenject;

namespace Containers.Controllers
{
	public abstract class AbstractContainer
	{
		public readonly IStorage Storage;
		protected readonly Items _database;

		[Inject]
		protected AbstractContainer(IStorage storage, Items database)
		{
			Storage = storage;
			this._database = database;
		}

		public Cell Selected()
		{
			return Storage.Selected;
		}

		public bool Contains(ThingType value)
		{
			// Item.None never counts as contained, even if a cell holds it.
			return !value.Is(Item.None) && Storage.Cells.Any(t => t.Contains(value));
		}

		public bool Contains(string value)
		{
			// The literal text "null" is refused in the same way as a missing id.
			return !string.IsNullOrEmpty(value) && value != "null" && Storage.Cells.Any(t => t.Contains(value));
		}

		public bool ContainsThingUse(ThingUse value)
		{
			return Storage.Cells.Any(t => t.EqualByThingClass(value));
		}

		/// <summary>
		/// Storage.Clear skips cells holding non-destructible or special items, while ClearAll
		/// resets every cell.
		/// </summary>
		public void Clear()
		{
			Storage.Clear();
		}

		public void ClearAll()
		{
			Storage.Clear(true);
		}

		/// <summary>
		/// Returns the index of the first empty cell, or -1 if there is none; for example, cells
		/// [filled, empty, empty] give 1.
		/// </summary>
		public int Empty()
		{
			var index = -1;
			foreach (var cell in Storage.Cells)
			{
				index = index + 1;
				if (cell.IsEmpty())
				{
					return index;
				}
			}
			return -1;
		}

		/// <summary>
		/// True when no cell is empty, including for a storage with zero cells.
		/// </summary>
		public bool Full()
		{
			foreach (var cell in Storage.Cells)
			{
				if (cell.IsEmpty())
				{
					return false;
				}
			}
			return true;
		}

		public void Deselect()
		{
			var selected = Storage.Selected;
			if (selected != null)
			{
				selected.Selected = false;
			}
		}

		public void Listen(Action callback)
		{
			Storage.Listen(callback);
		}

		public void Unlisten(Action callback)
		{
			Storage.Unlisten(callback);
		}
	}
}
