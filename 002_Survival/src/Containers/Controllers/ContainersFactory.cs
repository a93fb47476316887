/*
 * Registers and persists inventory storages. Plain storages are cached by uid and created on first
 * request, so the same uid always returns the same instance. Composite containers are built over
 * SuperStorage, and named LongEntry values are kept alongside. Load copies saved cells from
 * PlayerJson into cached storages, renaming old chest uids, skipping a fixed list of item uids and
 * mapping one renamed item. It then restores entries and calls ChangeBelt to reshape the "Belt"
 * storage to five slots. Save writes every cached storage and entry back into PlayerJson and
 * deletes the "ListOfAllContainers" key from the data service.
 */
using System;
using System.Collections.Generic;
using Containers.Models;
using Survival.Models;
using Things.Models;
using Save.Models;
using Other;
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Containers.Controllers {
    public class ContainersFactory {
        private readonly Things.Models.Items _database;
        private readonly IDataService _service;

        /// <summary>
        /// Keyed by the uid passed when the storage was first requested.
        /// </summary>
        private readonly Dictionary<string, IStorage> _storages = new Dictionary<string, IStorage>();
        /// <summary>
        /// Composite containers, keyed by their SuperStorage uid.
        /// </summary>
        private readonly Dictionary<string, AbstractContainer> _containers = new Dictionary<string, AbstractContainer>();
        private readonly Dictionary<string, LongEntry> _entries = new Dictionary<string, LongEntry>();

        public ContainersFactory(Items database, IDataService service) {
            _database = database;
            _service = service;
        }

        public Dictionary<string, IStorage> Storages => _storages;

        /// <summary>
        /// When the data service holds this key, Save deletes it.
        /// </summary>
        private bool _hasOldContainers => _service.Has("ListOfAllContainers");

        /// <summary>
        /// Settings are used only on the first request for a uid. A later call with a different
        /// Size returns the existing storage unchanged.
        /// </summary>
        public IStorage Container(Storage.Settings settings) {
            var uid = settings.Uid;

            if (!_storages.ContainsKey(uid)) {
                _storages[uid] = new Storage(settings);
            }

            return _storages[uid];
        }

        /// <summary>
        /// Same get-or-create rule. Length only matters when the storage is created.
        /// </summary>
        public IStorage Container(string id, int length) {
            if (!_storages.ContainsKey(id)) {
                _storages[id] = new Storage(new Storage.Settings {
                    Size = length,
                    Uid = id
                });
            }

            return _storages[id];
        }

        /// <summary>
        /// Each call makes a new wrapper that is not cached. Only the underlying storage is shared.
        /// </summary>
        public CellContainer Cell(Storage.Settings settings) {
            return new CellContainer(Container(settings), _database);
        }

        public CellContainer Cell(IStorage container) {
            return new CellContainer(container, _database);
        }

        public StackContainer Stack(Storage.Settings settings) {
            return new StackContainer(Container(settings), _database);
        }

        public StackContainer Stack(Storage storage) {
            return new StackContainer(storage, _database);
        }

        /// <summary>
        /// An existing entry for the uid is returned as is and the argument is ignored. Otherwise a
        /// new LongEntry is stored, built from the argument's Key and Value.
        /// </summary>
        public LongEntry Entry(string uid, LongEntry entry) {
            if (_entries.ContainsKey(uid))
                return _entries[uid];

            var result = new LongEntry {Key = entry.Key, Value = entry.Value};
            _entries[uid] = result;
            return result;
        }

        public StackContainer SuperStack(Storage.Settings a, Storage.Settings b) {
            return SuperStack(Container(a), Container(b));
        }

        public CellContainer SuperCell(Storage.Settings a, Storage.Settings b) {
            return SuperCell(Container(a), Container(b));
        }

        public CellContainer MultyCell(params Storage.Settings[] storages) {
            var storagesToMerge = new List<IStorage>();

            foreach (var settings in storages) {
                storagesToMerge.Add(Container(settings));
            }

            return MultyCell(storagesToMerge);
        }

        private StackContainer SuperStack(IStorage a, IStorage b) {
            // The uid ends in a random number from 0 to 999999, so each call normally builds a new
            // composite. The cache lookup only returns an older container if the suffix repeats.
            // In that case the freshly built SuperStorage is dropped.
            var storage = new SuperStorage("SuperStackContainer" + Random.Range(0, 1000000));
            storage.Add(a);
            storage.Add(b);

            if (!_containers.ContainsKey(storage.Uid))
                _containers[storage.Uid] = new StackContainer(storage, _database);

            return (StackContainer)_containers[storage.Uid];
        }

        private CellContainer SuperCell(IStorage a, IStorage b) {
            var storage = new SuperStorage("SuperCellContainer" + Random.Range(0, 1000000));
            storage.Add(a);
            storage.Add(b);

            if (!_containers.ContainsKey(storage.Uid))
                _containers[storage.Uid] = new CellContainer(storage, _database);

            return (CellContainer)_containers[storage.Uid];
        }

        private CellContainer MultyCell(List<IStorage> storages) {
            var storage = new SuperStorage("MultyCellContainer" + Random.Range(0, 1000000));

            foreach (var s in storages) {
                storage.Add(s);
            }

            if (!_containers.ContainsKey(storage.Uid))
                _containers[storage.Uid] = new CellContainer(storage, _database);

            return (CellContainer)_containers[storage.Uid];
        }

        /// <summary>
        /// The order matters. Cells are restored before ChangeBelt, because ChangeBelt inspects the
        /// restored belt contents.
        /// </summary>
        public void Load(PlayerJson playerJson) {
            if (playerJson.Containers != null) {
                foreach (var storage in playerJson.Containers) {
                    // The rename runs before the lookup, so old chest data lands in the renamed
                    // storage.
                    storage.U = RenameOldContainer(storage);
                    var container = Container(storage.U, storage.C.Length);
                    // A saved storage longer than the cached one (an old belt) keeps its cells.
                    if (container.Cells.Length < storage.C.Length) container.Resize(storage.C.Length);

                    // A cached storage may differ in length from the saved cell list.
                    for (var j = 0; j < container.Cells.Length && j < storage.C.Length; ++j) {
                        var json = storage.C[j];
                        // Null and skipped cells leave the cached cell as it was.
                        if (json == null) continue;
                        var uid = json.U;

                        //invalid uid can be "" instead of "none"
                        if (UnnecessaryThing(uid)) {
                            continue;
                        }
                        
                        // Old saves store the hammer under its former uid, so it is mapped before
                        // the database lookup.
                        if (uid == "WoodenHammer") {
                            uid = "Hammer";
                        }
                        
                        container.Cells[j].Set(_database.Get(uid), json.Q, json.D);
                    }

                    container.Fire();
                }
            }

            if (playerJson.Entries != null) {
                // Entries are cleared only when the save has some. UidEntries and Entries are
                // parallel arrays matched by index. A repeated uid makes Dictionary.Add throw.
                _entries.Clear();

                for (var l = 0; l < playerJson.Entries.Length; ++l) {
                    _entries.Add(playerJson.UidEntries[l], playerJson.Entries[l]);
                }
            }
            
            // Runs on every Load, even when the save has no containers.
            ChangeBelt();
        }

        private void ChangeBelt() {
            foreach (var container in _storages) {
                if (container.Value.Uid.Equals("Belt")) {
                    // An old belt's slots past the fifth are recorded too, before the resize drops them.
                    for (var i = 0; i < container.Value.Cells.Length; i++) {
                        var cell = container.Value.Cells[i];
                        if (cell.Thing != null) { 
                            // && binds tighter than ||. A cell is moved out when it is in slot 0
                            // or 1 and holds anything other than a tool, weapon or long-ranged
                            // weapon, or when it is in slot 2 or later. For example, a tool in
                            // slot 0 stays; food in slot 0 or anything in slot 3 is recorded by
                            // slot and cleared.
                            if (i < 2 &&
                                cell.Thing.Kind != Things.Enums.ThingClass.Tools &&
                                cell.Thing.Kind != Things.Enums.ThingClass.Weapon &&
                                cell.Thing.Kind != Things.Enums.ThingClass.LongrangedWeapon ||
                                     i >= 2) {
                              
                                AddItemAfterSetNewInterface.Item[i] = cell.Thing.Uid.Uid;
                                AddItemAfterSetNewInterface.Quantity[i] = cell.Quantity;
                                cell.Reset();
                            }
                        }
                    }
                }
            }

            // Belts that are already five cells long are left alone.
            ResizeStorage("Belt", 5);
            foreach (var container in _storages) {
                if (container.Value.Uid.Equals("Belt")) {
                    container.Value.Cells[0].Selected = true;
                }
            }
        }

        /// <summary>
        /// Does an exact, case-sensitive match against a fixed list. A match makes Load skip that
        /// cell.
        /// </summary>
        private bool UnnecessaryThing(string uid) {
            string[] unnecessaryThing = {
                                            string.Empty,
                                            "PumpkinSeed",
                                            "Candle",
                                            "Pumpkin",
                                            "ChristmasToyStar",
                                            "ChristmasToyRed",
                                            "ChristmasToyYellow",
                                            "ChristmasToyBlue",
                                            "TreeCone",
                                            "Garland",
                                            "SantaHat",
                                            "SantaPants",
                                            "SantaJacket",
                                            "SantaBoots",
                                        };
            foreach (var th in unnecessaryThing) {
                if (th == uid)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Example: "ChestNormal.7" becomes "Input.7". Uids whose first dot-separated part is not
        /// ChestNormal are returned unchanged.
        /// </summary>
        private string RenameOldContainer(StorageJson storage) {
            var uid = storage.U;
            var str = uid.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries);

            if (str.Length > 0 && str[0] == "ChestNormal") {
                uid = "Input." + str[1];
            }

            return uid;
        }

        public void Save(PlayerJson playerJson) {
            if (_hasOldContainers) {     
                _service.Delete("ListOfAllContainers");
            }
            
            playerJson.Containers = new List<StorageJson>();

            foreach (KeyValuePair<string, IStorage> kvp in _storages) {
                var json = new StorageJson(kvp.Key, kvp.Value.Length);
                var index = 0;

                for (int i = 0; i < kvp.Value.Cells.Length; ++i) {
                    var cell = kvp.Value.Cells[i];

                    // Null cells are skipped without advancing index. This packs the remaining
                    // cells toward the front of C.
                    if (cell == null) continue;

                    json.C[index] = CellData.Create(cell);
                    ++index;
                }

                playerJson.Containers.Add(json);
            }

            // Written as parallel arrays in dictionary order, which Load reads back pair by pair.
            playerJson.UidEntries = new string[_entries.Count];
            playerJson.Entries = new LongEntry[_entries.Count];

            var j = 0;

            foreach (var keyPair in _entries) {
                playerJson.UidEntries[j] = keyPair.Key;
                playerJson.Entries[j] = keyPair.Value;
                ++j;
            }
        }

        /// <summary>
        /// Besides the "Backpack" storage, every cached composite container's storage is resized to
        /// the same size.
        /// </summary>
        public void ResizeBackpack(int size) {
            ResizeStorage("Backpack", size);

            foreach (var pair in _containers) {
                pair.Value.Storage.Resize(size);
            }
        }

        /// <summary>
        /// Matches on each storage's own Uid, not its dictionary key, and skips storages that
        /// already have the requested length.
        /// </summary>
        public void ResizeStorage(string uid, int size) {
            foreach (var container in _storages) {
                if (container.Value.Uid.Equals(uid) && container.Value.Cells.Length != size) {
                    container.Value.Resize(size);
                }
            }
        }

        /// <summary>
        /// Clears the cells and drops both caches. Entry keys are kept and only their values are
        /// reset to 0.
        /// </summary>
        public void RemoveAllContainers() {
            foreach (var keyValue in _storages.Values) {
                keyValue.Clear(false);
            }

            _containers.Clear();
            _storages.Clear();

            foreach (var keyValue in _entries.Values) {
                keyValue.Value = 0;
            }
        }

        /// <summary>
        /// Removes only the cached storage and returns false for an unknown uid. Composites already
        /// built over it keep their reference.
        /// </summary>
        public bool RemoveContainer(string storageUid) {
            return _storages.Remove(storageUid);
        }
    }
}
