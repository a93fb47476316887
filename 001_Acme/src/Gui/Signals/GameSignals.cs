/*
 * Declares two parameterless Zenject signal types, OnBack and OnBackFull, which carry no data.
 */
using Zenject;

namespace Acme.Gui.Signals
{

    public class OnBack : Signal<OnBack>
    {
    }

    public class OnBackFull : Signal<OnBackFull>
    {
    }
}
