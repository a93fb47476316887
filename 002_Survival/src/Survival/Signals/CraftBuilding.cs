/*
 * Declares a Zenject signal passing a Cell and three Action callbacks.
 */
using System;
using Containers.Models;
using Zenject;

namespace Survival.Signals
{
    public class CraftBuilding : Signal<Cell, Action, Action, Action, CraftBuilding>
    {
    }
}
