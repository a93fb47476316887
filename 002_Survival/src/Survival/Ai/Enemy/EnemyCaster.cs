using Survival.Signals;
using Zenject;

namespace Survival.Ai.Enemy
{
    /// <summary>
    /// Aims the player at an enemy whose marker was clicked, as the enemy panel does: input is
    /// locked for the 0.1 s the view takes to turn.
    /// </summary>
    public class EnemyCaster
    {
        private const float TURN_TIME = 0.1f;
        private readonly PlayerLookAt _lookAt;
        private readonly LockInput _lockInput;

        public EnemyCaster(PlayerLookAt lookAt, LockInput lockInput)
        {
            _lookAt = lookAt;
            _lockInput = lockInput;
        }

        public void AttackEnemy(BaseDamageableView enemy)
        {
            if (enemy == null)
                return;
            _lockInput.Fire(TURN_TIME);
            _lookAt.Fire(enemy.ViewDamage.position, TURN_TIME);
        }
    }
}
