using System;
using System.Collections.Generic;
using Things.Models;

namespace Quests
{
    /// <summary>
    /// A quest of the QuestsDatabase: its conditions (statistics keys and the count each needs, one
    /// step each), the type of each step and the rewards.
    /// </summary>
    [Serializable]
    public class Quest
    {
        public enum Type
        {
            Other,
            Island,
            Anchor
        }

        [Serializable]
        public class Condition
        {
            public string Key;
            public string Icon;
            public int Value = 1;
            /// <summary>The elements the tutorial pointer shows for this step.</summary>
            public SelectSteps Select = new SelectSteps();
        }

        [Serializable]
        public class Reward
        {
            public string Thing;
            public int Amount = 1;
            /// <summary>Set from Thing by QuestsDatabase.Inject.</summary>
            [NonSerialized] public Item Item;
        }

        public string Uid;
        public string Icon;
        /// <summary>Statistics key that starts the quest; empty for quests started by code.</summary>
        public string EventStart;
        /// <summary>Shows the quest text as a message when the quest starts, unless Quiet.</summary>
        public bool Message;
        public bool Quiet;
        public List<Condition> Conditions = new List<Condition>();
        public Reward[] Rewards = new Reward[0];
        public List<QuestType> QuestTypes = new List<QuestType>();
    }
}
