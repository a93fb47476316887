/*
 * A location view whose Uid is "BoatIsland". Listen hands the callback to its single serialized
 * button, and Unlisten removes it.
 */
using System;
using Survival.Views;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map
{
    public class BoatLocationView : LocationView, ILocationView
    {
        [SerializeField] UISimpleButton _button;

        public override string Uid{get{return "BoatIsland";}}

        public override void Listen(Action onButton)
        {
            _button.Listen(onButton);
        }

        public override void Unlisten()
        {
            _button.Unlisten();
        }
    }
}
