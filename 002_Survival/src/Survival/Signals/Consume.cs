/*
 * Declares a Zenject signal whose subscribers receive one Item value.
 */
using Things.Models;
using Zenject;

namespace Survival.Signals
{
    public class Consume : Signal<Item, Consume>
    {
    }
}
