/*
 * Serializable runtime state of one island on the map: its Index, type, position, enemies, drop
 * containers, trash, a timer id and a moving flag.
 */
using System.Collections.Generic;
using DefaultNamespace.Survival.Islands;
using Survival.Ai.Enemy.Models;
using Survival.Islands.Data.Enemies;
using UnityEngine;

namespace Survival.Islands.Data
{
    [System.Serializable]
    public class IslandModel
    {
        public Index Index;
        public string id;
        public IslandTypes IslandType;
        public Vector3 Position;
        public List<EnemyIndex> Enemies;
        public List<DropContainersForIsland> Containers;
        public List<TrashForIsland> Trash;
        public int TimerId;
        public bool InMoving;

        /// <summary>
        /// Starts all three lists empty; id, TimerId and InMoving keep their default values.
        /// </summary>
        public IslandModel(IslandTypes islandType, Index index, Vector3 position)
        {
            this.Index = index;
            IslandType = islandType;
            Position = position;
            Enemies = new List<EnemyIndex>();
            Containers = new List<DropContainersForIsland>();
            Trash = new List<TrashForIsland>();
        }

        /// <summary>
        /// Returns the enum member's name.
        /// </summary>
        public string GetDescription()
        {
            return IslandType.ToString();
        }
    }
}
