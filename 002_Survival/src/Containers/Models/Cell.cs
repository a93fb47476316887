/*
 * Holds one inventory slot: an item, its quantity, its current durability, a selection flag, and a
 * per-slot availability flag and stack cap. Put or Set place items, UseItem wears them, and
 * CopyFrom or Swap move them between slots. Reset empties the item, quantity, durability and
 * selection, but leaves availability and the stack cap as they were.
 */
using System;
using UnityEngine;

using Things.Enums;
using Things.Models;

using Survival.Views.EventsMessage;

namespace Containers.Models
{
	[Serializable]
	public class Cell
	{
		[SerializeField]
		private Item _thing;

		public Action OnUpdateDurability;

		[SerializeField]
		private int _quantity;

		[SerializeField]
		private int _durability;

		public bool Selected;

		public Item Thing
		{
			get { return _thing; }
		}

		public int Durability
		{
			get { return _durability; }
		}

        /// <summary>
        /// Fraction of the item's full durability that is left; for example, 30 of 120 gives 0.25.
        /// It is 0 when the item's full durability is not positive.
        /// </summary>
        public float DurabilityPercent
        {
            get
            {
                if (_thing.Durability > 0)
                {
                    return (float)_durability / _thing.Durability;
                }
                else
                {
                    return 0;
                }
            }
        }

		public int Quantity
		{
			get { return _quantity; }
		}

		/// <summary>
		/// An empty cell has durability 0, so it also reads as broken.
		/// </summary>
		public bool IsBroken
		{
			get
			{
				return _durability < 1;
			}
		}

		[SerializeField]
		private bool _isAvailable = true;

		public bool IsAvailable
		{
			get { return _isAvailable; }
		}

		[SerializeField]
		private int _stackSize = int.MaxValue;

		public int StackSize
		{
			get { return _stackSize; }
		}

		/// <summary>
		/// Restores full durability and adds count on top of the existing quantity instead of
		/// replacing it.
		/// </summary>
		public void Put(Item item, int count = 1)
		{
			_thing = item;
			_durability = item.Durability;
			this.Add(count);
		}

		/// <summary>
		/// Replaces the quantity. A durability of 0 selects the item's full durability, and a null
		/// item leaves the durability unchanged.
		/// </summary>
		public void Set(Item item, int count = 1, int durability = 0)
		{
			_thing = item;
			_quantity = count;
			if (item == null)
			{
				return;
			}
			_durability = ((durability == 0) ? item.Durability : durability);
		}

		public void SetAvailable(bool isAvailable)
		{
			_isAvailable = isAvailable;
		}

		public void SetStackSize(int size)
		{
			_stackSize = size;
		}

		public void SetDurability(int count)
		{
			_durability = count;
		}

		public void Repair()
		{
			_durability = _thing.Durability;
		}

		/// <summary>
		/// Wears the item by value unless sandbox mode is on or durability is already 0. For
		/// example, durability 3 and value 1 leave 2 and raise OnUpdateDurability. Durability 1
		/// reaches 0, reports the broken tool and resets the cell without raising the callback.
		/// </summary>
		public void UseItem(int value = 1)
		{
			if(Save.SaveGameManager.SandboxEnabled)
			{
				return;
			}
			
			if (this._durability == 0)
			{
				return;
			}
			this._durability -= value;
			if (this._durability <= 0)
			{
				EventsMessageView.Instance.ToolBroke(this._thing);
				this.Reset();
				return;
			}
			if (OnUpdateDurability != null)
			{
				OnUpdateDurability();
			}
		}

		public bool Contains(ThingType thing)
		{
			return _thing != null && _thing.Uid == thing;
		}

		public bool Contains(string thing)
		{
			return _thing != null && _thing.Uid.Uid == thing;
		}

		public bool IsEmpty()
		{
			return _thing == null;
		}

		/// <summary>
		/// Counts below 1 are logged and treated as 1.
		/// </summary>
		public void Add(int count = 1)
		{
			if (count < 1)
			{
				count = 1;
				Debug.LogError("Count can't be smaller than 1");
				Debug.LogError("очень странно что это происходит");
			}
			this._quantity += count;
		}

		/// <summary>
		/// Caps at the item's own StackSize, not the cell's; for example, 18 plus 5 with a stack of
		/// 20 gives 20.
		/// </summary>
		public void SafeAdd(int count)
		{
			if (count < 1)
			{
				throw new Exception("Count can't be smaller than 1");
			}

			var newCount = Quantity + count;
			if (newCount > _thing.StackSize)
			{
				_quantity = _thing.StackSize;
				return;
			}
			_quantity = newCount;
		}

		/// <summary>
		/// The sign of count is ignored. Reaching exactly 0 empties the cell, and going below 0
		/// throws.
		/// </summary>
		public void Remove(int count)
		{
			count = Mathf.Abs(count);

			_quantity -= count;

			if (_quantity == 0)
			{
				Reset();
				return;
			}

			if (_quantity < 0)
			{
				throw new Exception(string.Format("Not enough of items" + Quantity + "/" + count));
			}
		}

		public void Reset()
		{
			_thing = null;
			this._quantity = 0;
			this.Selected = false;
			this._durability = 0;
		}

		/// <summary>
		/// Copies the item, quantity, durability and selection, but not availability or the stack
		/// cap.
		/// </summary>
		public void CopyFrom(Cell other)
		{
			_thing = other._thing;
			_quantity = other._quantity;
			_durability = other._durability;
			Selected = other.Selected;
		}

		/// <summary>
		/// Exchanges the item, quantity, durability and availability but not the stack cap, and
		/// deselects both cells. Does nothing when other is empty.
		/// </summary>
		public void Swap(Cell other)
		{
			if (other._thing == null)
			{
				return;
			}
			var thisThing = other._thing;
			var thisQuantity = other._quantity;
			var thisDurability = other._durability;
			var thisAvail = other._isAvailable;

			other._thing = _thing;
			other._quantity = _quantity;
			other._isAvailable = _isAvailable;
			other._durability = _durability;

			_thing = thisThing;
			_quantity = thisQuantity;
			_durability = thisDurability;
			_isAvailable = thisAvail;
			
			Selected = false;
			other.Selected = false;
		}

		public bool EqualByThingClass(ThingUse thingUse)
		{
			return _thing != null && _thing.Use == thingUse;
		}
	}
}
