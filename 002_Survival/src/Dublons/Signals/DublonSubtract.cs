using System;
using Zenject;

namespace Dublons.Signals
{
    /// <summary>
    /// Asks to pay dublons: (cost, on enough, on not enough, analytics placement).
    /// </summary>
    public class DublonSubtract : Signal<int, Action, Action, string, DublonSubtract>
    {
    }
}
