using System;
using Survival.Signals;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    public partial class UniversalMove
    {
        /// <summary>
        /// The enemy's uid, for the action events of derived movers.
        /// </summary>
        protected string Uid => _uid;

        [Inject]
        private EnemyActionDone _actionDone;

        /// <summary>
        /// Moving to the target is the movers' own (SoldierMove); one without movement is where it
        /// attacks from already, so the attack starts at once.
        /// </summary>
        public virtual void MoveTo(float acceleration, Action startAttack = null)
        {
            if (_isStop || _isPause)
                return;
            startAttack?.Invoke();
        }
    }
}
