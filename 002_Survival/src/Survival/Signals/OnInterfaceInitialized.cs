/*
 * Declares a Zenject signal that carries no parameters to its subscribers.
 */
using Zenject;

namespace Survival.Signals
{
    public class OnInterfaceInitialized : Signal<OnInterfaceInitialized>
    {
    }
}
