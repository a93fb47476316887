/*
 * Declares a Zenject signal passing a list of strings to subscribers.
 */
using System.Collections.Generic;
using Zenject;

namespace Survival.Signals
{
    public class BuildingsChange : Signal<List<string>, BuildingsChange>
    {
    }
}
