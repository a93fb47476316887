/*
 * Serializable row for one island Index: required uids with counts and a Constructions flag, a
 * water, food and time cost, and a Prize string with an integer ProbalityPrize.
 */
using System.Collections.Generic;
using Things.Models;

namespace Survival.Islands.Data
{
    [System.Serializable]
    public class IslandRequiredModel
    {
        public Index Index;
        public List<Requirement> Requirements;
        public CostModel Cost;
        public string Prize;
        public int ProbalityPrize;

        [System.Serializable]
        public class Requirement
        {
            public string Uid;
            public int Count;
            public bool Constructions;
        }

        [System.Serializable]
        public class CostModel
        {
            public int Water;
            public int Food;
            public int Time;
        }
    }
}
