/*
 * Declares a Zenject signal whose subscribers receive one IEnemyManager reference.
 */
using Survival.Ai.Enemy.Interfaces;
using Zenject;

namespace Survival.Signals
{
    public class EnemyDestroy : Signal<IEnemyManager, EnemyDestroy>
    {
    }
}
