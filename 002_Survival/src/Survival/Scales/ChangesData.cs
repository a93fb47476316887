/*
 * Carries one change request for a characteristic: an effect type, a goal, a value and a source
 * label that defaults to an empty string.
 */
using Survival.Scales.DataBase;

namespace Survival.Scales
{
    public class ChangesData
    {
        public string Source;
        public EffectType Type;
        public int Goal;
        public int Value;

        /// <summary>
        /// Source is compared with "Time" in CharacteristicsManager.Change and passed to the damage
        /// signal there, so callers that leave it empty are never filtered by that check.
        /// </summary>
        public ChangesData(EffectType type, int goal, int value,string source ="")
        {
            Source = source;
            Type = type;
            Goal = goal;
            Value = value;
        }
    }
}
