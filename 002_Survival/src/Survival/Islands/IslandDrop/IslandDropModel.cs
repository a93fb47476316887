/*
 * Serializable drop row for one island: amounts per resource type and the allowed drop container
 * types. The island key is a string, which IslandDropData matches by plain equality.
 */
using System.Collections.Generic;
using Survival.Islands.ResOnIsland;
using UnityEngine;
using Model = Survival.Islands.ResOnIsland.Model;

namespace Survival.Islands.IslandDrop
{
    [System.Serializable]
    public class IslandDropModel
    {
        public string IslandIndex;
        public List<EnvieronmentRes> Res;
        public List<DropContainers.TypeDropContainers> DropContainers;

        /// <summary>
        /// Starts with both lists empty, so rows built in code can be filled without null checks.
        /// </summary>
        public IslandDropModel(string islandIndex)
        {
            IslandIndex = islandIndex;
            Res = new List<EnvieronmentRes>();
            DropContainers = new List<DropContainers.TypeDropContainers>();
        }
        
        [System.Serializable]
        public class EnvieronmentRes
        {
            public Model.ResType ResType;
            public int ResAmount;

            /// <summary>
            /// The amount defaults to 0 when only the type is given.
            /// </summary>
            public EnvieronmentRes(Model.ResType resType)
            {
                ResType = resType;
                ResAmount = 0;
            }
            
            public EnvieronmentRes(Model.ResType resType,int resAmount)
            {
                ResType = resType;
                ResAmount = resAmount;
            }
        }
    }
}
