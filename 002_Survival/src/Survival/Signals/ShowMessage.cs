/*
 * Declares a Zenject signal passing a string and an object array.
 */
using Zenject;

namespace Survival.Signals
{
    public class ShowMessage : Signal<string, object[], ShowMessage>
    {
    }
}
