using System;
using Containers.Models;

namespace Survival.Controllers.InventoryObserver
{
    /// <summary>
    /// A group of items for the inventory (AddItemGroup): OnSpaceEnough runs once they fit,
    /// BufferedAction once they were kept aside for lack of room.
    /// </summary>
    public class Data
    {
        public Cell[] Cells;
        public Action BufferedAction;
        public Action OnSpaceEnough;
        public string Placement;
    }
}
