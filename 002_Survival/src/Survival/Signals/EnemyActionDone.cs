/*
 * Declares a Zenject signal passing a string and a TypeEndAction value.
 */
using DefaultNamespace.Survival.Ai.Enemy;
using Zenject;

namespace Survival.Signals
{
    public class EnemyActionDone : Signal<string, TypeEndAction, EnemyActionDone>
    {
    }
}
