/*
 * Declares a Zenject signal passing a string, an int and a Vector3.
 */
using ModestTree.Util;
using UnityEngine;
using Zenject;

namespace Survival.Signals
{
    public class DamageWithPosition : Signal<string, int, Vector3, DamageWithPosition>
    {
    }
}
