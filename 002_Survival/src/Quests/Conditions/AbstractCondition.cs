using UnityEngine;

namespace Quests.Conditions
{
    /// <summary>
    /// A quest condition asset: Initialize starts listening, Destroy stops.
    /// </summary>
    public abstract class AbstractCondition : ScriptableObject
    {
        public abstract void Initialize();
        public abstract void Destroy();
        public abstract bool IsActual();
        public abstract bool IsComplete();
    }
}
