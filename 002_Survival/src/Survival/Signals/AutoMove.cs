/*
 * Declares a Zenject signal passing a Transform, two floats and an Action.
 */
using System;
using UnityEngine;
using Zenject;

namespace Survival.Signals
{
    public class AutoMove : Signal<Transform, float, float, Action, AutoMove>
    {
    }
}
