/*
 * View for the raft location; it forwards button clicks and relabels the button through
 * localization.
 */
using System;
using Acme.Localization.Components;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Map {
    public class RaftLocationView : LocationView, ILocationView {
        [SerializeField]
        private UIWorldButton _button;
        private TextLocalization _text;

        public override string Uid => "Raft";

        public override void Listen(Action onButton) {
            _button.Listen(onButton);
            // The label component is looked up here, so SetButtonName works only after Listen has
            // been called.
            _text = _button.GetComponentInChildren<TextLocalization>();
        }

        public override void Unlisten() {
            _button.Unlisten();
        }

        public void SetButtonName(string buttonUid) {
            _text.Set("Interface", buttonUid);
        }
    }
}
