/*
 * Declares a Zenject signal that carries no parameters to its subscribers.
 */
using Zenject;

namespace Survival.Signals
{
    public class PutInPlayer : Signal<PutInPlayer>
    {
    }
}
