/*
 * Declares a Zenject signal passing a string and an EventMessageType value.
 */
using Survival.Windows;
using Zenject;

namespace Survival.Signals
{
    public class EventMessage : Signal<string, EventMessageType, EventMessage>
    {
    }
}
