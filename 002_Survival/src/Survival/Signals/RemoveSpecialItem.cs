/*
 * Declares a Zenject signal whose subscribers receive a single string value.
 */
using Zenject;

namespace Survival.Signals
{
    public class RemoveSpecialItem : Signal<string, RemoveSpecialItem>
    {
    }
}
