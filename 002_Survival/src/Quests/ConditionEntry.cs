using System;

namespace Quests
{
    /// <summary>
    /// Progress of one quest condition: how many times its statistics key has happened since the
    /// quest started. IsAnalized is set once its completion has been reported.
    /// </summary>
    [Serializable]
    public class ConditionEntry
    {
        public string Key;
        public double Value;
        public string Icon;
        public bool IsAnalized;

        public ConditionEntry(string key, double value, string icon, bool isAnalized)
        {
            Key = key;
            Value = value;
            Icon = icon;
            IsAnalized = isAnalized;
        }
    }
}
