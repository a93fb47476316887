/*
 * View for the temple location; it forwards a simple button click.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map {
    public class TempleLocationView : LocationView, ILocationView {
        [SerializeField]
        private UISimpleButton _button;

        /// <summary>
        /// This must equal the controller's Uid, because a world raycast sends this value to
        /// MarkerManager, which finds the location by it.
        /// </summary>
        public override string Uid => "Temple";

        public override void Listen(Action onButton) {
            _button.Listen(onButton);
        }

        public override void Unlisten() {
            _button.Unlisten();
        }
    }
}
