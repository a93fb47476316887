/*
 * Declares a Zenject signal whose subscribers receive a single int value.
 */
using Zenject;

namespace Survival.Signals
{
    public class OpenDropContainer : Signal<int, OpenDropContainer>
    {
    }
}
