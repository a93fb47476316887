/*
 * A quest condition asset that completes once the injected Consume signal fires, whatever item it
 * carries. Initialize must run before a consumption can count. Destroy stops listening and resets
 * the flag, so the asset starts uncompleted when it is used again.
 */
using Survival.Models;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Quests.Conditions
{
    [CreateAssetMenu(menuName = "Quests/Consume", fileName = "Consume")]
    public sealed class Consume : AbstractCondition
    {
        [Inject] private readonly Survival.Signals.Consume _consume;
        
        private bool _complete;

        private void OnComplete(Things.Models.Item item)
        {
            _complete = true;
        }
        
        public override void Initialize()
        {
            _consume.Listen(OnComplete);
        }

        public override void Destroy()
        {
            _consume.Unlisten(OnComplete);
            _complete = false;
        }

        public override bool IsActual()
        {
            // Always false for this condition.
            return false;
        }

        public override bool IsComplete()
        {
            return _complete;
        }
    }
}
