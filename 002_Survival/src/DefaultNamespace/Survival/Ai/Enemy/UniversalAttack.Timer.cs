using Survival.Signals;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public partial class UniversalAttack
    {
        [Inject]
        private EnemyActionDone _actionDone;

        /// <summary>
        /// The wait before the next attack is over (the manager's timer has run out): the waiting
        /// step is reported done, so the enemy goes on to attack.
        /// </summary>
        public virtual void StartTimerForNextAttack()
        {
            if (_isStop)
                return;
            _actionDone.Fire(_uid, TypeEndAction.Done);
        }
    }
}
