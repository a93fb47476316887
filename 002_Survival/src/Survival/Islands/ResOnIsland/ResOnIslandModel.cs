/*
 * Serializable per-island resource state. It holds the island index, the resource list and the ids
 * of items to show.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
    [Serializable]
    public class ResOnIslandModel
    {
        public string IslandIndex;
        public List<Model.Res> Resources;
        public List<string> ShowItems;

        /// <summary>
        /// Only Resources is initialised here. ShowItems keeps whatever value it is given later.
        /// </summary>
        public ResOnIslandModel(string islandIndex)
        {
            IslandIndex = islandIndex;
            Resources = new List<Model.Res>();
        }
    }
}
