/*
 * Presents several plain storages as one. Cells is a single flattened array over their cells in
 * the order the storages were added, while lookups, clearing and listener calls go to each member.
 * The flattened array holds the members' own Cell objects, so writes through it change the
 * members. It is rebuilt after a member resizes only when Resize is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Things.Models;

namespace Containers.Models
{
    public class SuperStorage : IStorage
    {
        public string Uid { get; private set; }
        public Cell[] Cells { get; private set; }

        /// <summary>
        /// Returns the first selected cell across the members in order of addition, or null.
        /// </summary>
        public Cell Selected
        {
            get
            {
                return _containers
                        .Where(container => container.Selected != null)
                        .Select(container => container.Selected)
                        .FirstOrDefault();
            }
        }

        public int Length
        {
            get { return _containers.Sum(container => container.Length); }
        }

        private readonly List<IStorage> _containers = new List<IStorage>();
        private readonly List<Action> _listeners = new List<Action>();

        public List<IStorage> Containers
        {
            get { return _containers; }
        }

        public SuperStorage(string uid)
        {
            Uid = uid;
        }

        /// <summary>
        /// Rejects itself and any other SuperStorage, so membership stays one level deep. The first
        /// member's own Cells array is used directly, and each later Add builds a new concatenated
        /// array; for example, members of 4 and 6 cells give 10 entries.
        /// </summary>
        public void Add(IStorage storage)
        {
            if (storage == this)
            {
                throw new Exception("Circular dependency.");
            }

            if (storage is SuperStorage)
            {
                throw new Exception("Do not put any SuperContainer into SuperContainers!");
            }

            _containers.Add(storage);
            if (Cells == null)
            {
                Cells = _containers[0].Cells;
            }
            else
            {
                Cells = new Cell[Length];
                var index = 0;
                foreach (var container in _containers)
                {
                    foreach (var cell in container.Cells)
                    {
                        Cells[index] = cell;
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Asks the members lazily and in order, and stops at the first non-null match.
        /// </summary>
        public Cell Find(ThingType kind)
        {
            return _containers.Select(container => container.Find(kind))
                              .FirstOrDefault(cell => cell != null);
        }

        /// <summary>
        /// Collects the type of every filled cell except the "None" id; a type held in several
        /// cells appears once per cell.
        /// </summary>
        public ThingType[] GetThingTypes()
        {
            var result = new List<ThingType>();
            foreach (var container in _containers)
            {
                var something = 
                container.Cells
                          .Where(cell => cell.Thing != null && cell.Thing.Uid.Uid != "None")
                          .Select(cell => cell.Thing.Uid);

               result.AddRange(something);
            }

            return result.ToArray();
        }

        public void Clear(bool hardReset = false)
        {
            foreach (var container in _containers)
            {
                container.Clear(hardReset);
            }
        }

        /// <summary>
        /// Forwards only to the current members, so a storage added later does not receive
        /// callbacks registered earlier.
        /// </summary>
        public void Listen(Action callback)
        {
            foreach (var container in _containers)
            {
                container.Listen(callback);
            }
        }

        public void Unlisten(Action callback)
        {
            foreach (var container in _containers)
            {
                container.Unlisten(callback);
            }
        }

        public void Fire()
        {
            foreach (var container in _containers)
            {
                container.Fire();
            }
        }

        /// <summary>
        /// Rebuilds the flattened array from each member's current cells, which picks up member
        /// resizes; the total length is the sum of the member lengths.
        /// </summary>
        public void Resize(int delta)
        {
            var length = 0;
            {
                foreach (var container in _containers)
                {
                    length += container.Length;
                }
            }

            Cells = new Cell[length];
            
            {
                var index = 0;
                foreach (var container in _containers)
                {
                    foreach (var cell in container.Cells)
                    {
                        Cells[index] = cell;
                        index++;
                    }
                }
            }
        }
    }
}
