/*
 * Converts a list of quest entries into serializable arrays of structs with short field names.
 * QuestsJson maps each QuestEntry through the JsonQuestEntry constructor. That constructor copies
 * the scalar fields and copies the Conditions, InterObjects and QuestTypes collections into fixed
 * arrays. Each condition becomes an ItemEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quests;
using Quests.Enums;

namespace Assets.Scripts.Quests
{
    [Serializable]
    public class QuestsJson
    {
        #region Fields

        public JsonQuestEntry[] Quests;

        #endregion

        #region Constructor

        public QuestsJson(List<QuestEntry> entries)
        {
            // Keeps the order of the input list; a null list makes Select throw
            // ArgumentNullException.
            Quests = entries.Select(entry => new JsonQuestEntry(entry)).ToArray();
        }

        #endregion
    }

    [Serializable]
    public struct ItemEntry
    {
        #region Fields

        public string K;
        public string I;
        public double V;
        public bool A;

        #endregion

        #region Constructor

        public ItemEntry(ConditionEntry entry)
        {
            K = entry.Key;
            V = entry.Value;
            I = entry.Icon;
            A = entry.IsAnalized;
        }

        #endregion
    }

    [Serializable]
    public struct JsonQuestEntry
    {
        #region Fields

        public string U;

        public long T;

        public ItemEntry[] I;

        public QuestState S;

        public QuestType[] Qt;

        public string[] InIt;

        public bool Is;

        public string Ic;

        public string ES;

        #endregion

        #region Constructor

        public JsonQuestEntry(QuestEntry entry)
        {
            U = entry.Uid;
            T = entry.Timestart;
            S = entry.State;
            // Each array is sized from the collection's Count and then filled by enumeration, so
            // array index c1 follows the collection's enumeration order.
            I = new ItemEntry[entry.Conditions.Count];
            var c1 = 0;
            foreach (var item in entry.Conditions)
            {
                I[c1++] = new ItemEntry(item);
            }

            InIt = new string[entry.InterObjects.Count];
            // The counter is reset before each copy, because all three arrays share it.
            c1 = 0;
            foreach (var item in entry.InterObjects)
            {
                InIt[c1++] = item;
            }

            Qt = new QuestType[entry.QuestTypes.Count];
            c1 = 0;
            foreach (var item in entry.QuestTypes)
            {
                Qt[c1++] = item;
            }

            Is = entry.IsShowed;
            Ic = entry.Icon;
            ES = entry.EventStart;
        }

        #endregion
    }
}
