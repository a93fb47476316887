/*
 * Holds a started quest's progress as it is saved. It is built either fresh from a Quest
 * definition or from the short-named fields of a JsonQuestEntry read back from the save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Quests;
using Quests.Enums;

namespace Quests
{
    /// <summary>
    /// A started quest and its progress, as saved (through QuestsJson).
    /// </summary>
    [Serializable]
    public class QuestEntry
    {
        public string Uid;
        public long Timestart;
        public QuestState State;
        public List<ConditionEntry> Conditions;
        public List<string> InterObjects;
        public List<QuestType> QuestTypes;
        public bool IsShowed;
        public string Icon;
        public string EventStart;

        public QuestEntry(Quest quest, long timestart)
        {
            Uid = quest.Uid;
            Timestart = timestart;
            State = QuestState.Active;
            // Each quest condition gets one entry, in the same order, with count 0 and not yet
            // reported.
            Conditions = quest.Conditions.Select(x => new ConditionEntry(x.Key, 0, x.Icon, false)).ToList();
            InterObjects = new List<string>();
            // The list is copied, so later changes to this entry's list leave the Quest's list
            // unchanged.
            QuestTypes = new List<QuestType>(quest.QuestTypes);
            Icon = quest.Icon;
            EventStart = quest.EventStart;
        }

        public QuestEntry(JsonQuestEntry json)
        {
            Uid = json.U;
            Timestart = json.T;
            State = json.S;
            // Arrays missing from the saved JSON become empty lists, so Conditions, InterObjects
            // and QuestTypes are never null after loading.
            Conditions = (json.I ?? new ItemEntry[0]).Select(x => new ConditionEntry(x.K, x.V, x.I, x.A)).ToList();
            InterObjects = new List<string>(json.InIt ?? new string[0]);
            QuestTypes = new List<QuestType>(json.Qt ?? new QuestType[0]);
            IsShowed = json.Is;
            Icon = json.Ic;
            EventStart = json.ES;
        }
    }
}
