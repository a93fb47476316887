/*
 * Serializable pair of a quest type and a string parameter. The parameterless constructor gives
 * Other with an empty parameter.
 */
using System;
using UnityEngine;

namespace Quests
{
    [Serializable]
    public class QuestType
    {
        public Quest.Type Type;
        public string Parameter;

        public QuestType()
        {
            Type = Quest.Type.Other;
            Parameter = string.Empty;
        }

        public QuestType(Quest.Type type, string parameter)
        {
            Type = type;
            Parameter = parameter;
        }
    }
}
