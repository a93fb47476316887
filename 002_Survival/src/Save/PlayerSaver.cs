using System;
using System.Linq;
using Construct.Controllers;
using Construct.Model;
using Containers.Controllers;
using DefaultNamespace.Survival.GameOver;
using Other;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.Models;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Save
{
    /// <summary>
    /// Loads the player's inventories and then the raft when the level starts (a game with no raft
    /// saved starts on one foundation at the raft's origin, the ground piece that is never removed),
    /// and writes the inventories back into the player's save when it ends, but for a sandbox game
    /// (the raft saves itself on each change). Belt items the move to the five-slot belt took out are given back. After a
    /// death the respawn kind clears what it says. A new save (one holding no storages yet) starts with the start
    /// ingredients in the belt and the backpack and the start dublons; a new game after a death gets the items again.
    /// </summary>
    public class PlayerSaver : IInitializable, IDisposable
    {
        private readonly ContainersFactory _containers;
        private readonly PlayerManager _player;
        private readonly Builder _builder;
        private readonly Constructions _constructions;
        private readonly AddItem _addItem;
        private readonly ScoreItemsForGameOver _gameOverItems;
        private readonly StartIngridients _start;
        private readonly Items _items;
        private readonly PlayerPositionManager _position;

        public PlayerSaver(ContainersFactory containers, PlayerManager player, Builder builder, Constructions constructions, AddItem addItem,
            ScoreItemsForGameOver gameOverItems, StartIngridients start, Items items, PlayerPositionManager position)
        {
            _position = position;
            _start = start;
            _items = items;
            _gameOverItems = gameOverItems;
            _addItem = addItem;
            _containers = containers;
            _player = player;
            _builder = builder;
            _constructions = constructions;
        }

        public void Initialize()
        {
            var newSave = _player.GetPlayerJson().Containers.Count == 0 && !SaveGameManager.SandboxEnabled;
            _containers.Load(_player.GetPlayerJson());
            if (newSave)
            {
                GiveStartItems();
                _player.GetPlayerJson().Dublon += _start.StartDublons;
                // Saved at once, so the save is no longer new even if the game never ends cleanly.
                _containers.Save(_player.GetPlayerJson());
                _player.Save();
            }

            for (var i = 0; i < AddItemAfterSetNewInterface.Item.Length; i++)
            {
                if (AddItemAfterSetNewInterface.Item[i] != null)
                {
                    _addItem.Fire(AddItemAfterSetNewInterface.Item[i], AddItemAfterSetNewInterface.Quantity[i]);
                    AddItemAfterSetNewInterface.Item[i] = null;
                    AddItemAfterSetNewInterface.Quantity[i] = 0;
                }
            }

            if (!_builder.Load())
            {
                _builder.Create(_constructions.Find("WoodenFoundation"), Air.Ground, Vector3.zero, Quaternion.identity);
            }

            if (_player.GetPlayerJson().ToCharacteristic)
            {
                ClearAfterDeath(_player.GetPlayerJson().RespawnType);
            }
        }

        /// <summary>
        /// The first start after a death loses what its respawn kind says: a new game the
        /// inventory and the chests (and starts again with the start items, keeping the dublons,
        /// on the raft at its anchor), a respawn the inventory, a paid respawn nothing.
        /// </summary>
        private void ClearAfterDeath(RespawnType respawn)
        {
            if (respawn == RespawnType.PaidRespawn)
                return;
            _gameOverItems.ClearThingsInventory();
            if (respawn == RespawnType.NewGame)
            {
                _gameOverItems.ClearAllThingsChest();
                GiveStartItems();
                if (_position.State == Position.Island)
                {
                    _position.SetAnchor(_position.Anchor);
                }
            }
        }

        /// <summary>Each start ingredient in the first empty cell of its storage, its durability 0 meaning full.</summary>
        private void GiveStartItems()
        {
            Give("Belt", _start.Belt);
            Give("Backpack", _start.Backpack);
        }

        private void Give(string uid, Ingredient[] ingredients)
        {
            var storage = _containers.Storages[uid];
            foreach (var ingredient in ingredients)
            {
                storage.Cells.First(cell => cell.IsEmpty()).Set(_items.Get(ingredient.Thing), ingredient.Amount, ingredient.Durability);
            }

            storage.Fire();
        }

        public void Dispose()
        {
            // A sandbox game leaves the main save's inventories as they were.
            if (SaveGameManager.SandboxEnabled)
                return;
            _containers.Save(_player.GetPlayerJson());
            _player.Save();
        }
    }
}
