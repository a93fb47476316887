/*
 * Declares a Zenject signal that carries no parameters to its subscribers.
 */
using Acme.Gui.Signals;
using Zenject;

namespace Survival.Signals
{
    public class HideMessage : Signal<HideMessage>
    {
    } 
}
