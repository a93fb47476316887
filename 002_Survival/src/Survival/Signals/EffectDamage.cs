/*
 * Declares a Zenject signal whose subscribers receive a string and an int.
 */
using Zenject;

namespace Survival.Signals
{
    public class EffectDamage : Signal<string, int, EffectDamage>
    {
    }
}
