/*
 * Declares a Zenject signal whose subscribers receive two string values.
 */
using Zenject;

namespace Survival.Signals
{
    public class AddMessage : Signal<string, string, AddMessage>
    {
    }
}
