/*
 * Declares a Zenject signal whose subscribers receive a bool and an Index.
 */
using Survival.Islands.Data;
using Zenject;

namespace Survival.Signals
{
    public class PlayerOnIsland : Signal<bool, Index, PlayerOnIsland>
    {
    }
}
