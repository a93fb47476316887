/*
 * Declares a Zenject signal whose subscribers receive a single bool value.
 */
using Zenject;

namespace Survival.Signals
{
    public class TestAdvSwitch : Signal<bool, TestAdvSwitch>
    {
    }
}
