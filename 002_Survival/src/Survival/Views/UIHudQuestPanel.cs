/*
 * Shows quest buttons on the HUD from a fixed pool of button slots, addressed by uid. Add takes
 * the first hidden slot. The other lookups take the first slot whose Uid matches. Listen wires
 * every slot to one click handler that receives the uid. The onActive callback stored by Listen
 * runs each time the panel is enabled.
 */
using System;
using Acme.Gui.Abstractions;
using UnityEngine;
using System.Linq;
using Survival.Widgets;

namespace Survival.Views
{
    public class UIHudQuestPanel : AbstractPanel
    {
        [SerializeField] private UIQuestButton[] _buttons;
        private System.Action _onActive;

        public void Add(string uid, Sprite icon)
        {
            try
            {
                // A slot counts as free when it is not active in the hierarchy. When every slot is
                // in use, the new quest is not shown and nothing is reported.
                var result = _buttons.FirstOrDefault(x => x.gameObject.activeInHierarchy == false);
                if (result != null)
                {
                    result.Show(uid, icon);
                    result.Highlight();
                }
            }
            catch (InvalidOperationException e)
            {
                Debug.LogError("InvalidOperationException " + e.Message);
            }
            
        }

        public void Show(string uid, Sprite icon)
        {
            var result = _buttons.FirstOrDefault(x => x.Uid == uid);
            if (result != null)
                result.Show(uid, icon);
        }

        public void Remove(string uid)
        {
            var result = _buttons.FirstOrDefault(x => x.Uid == uid);
            if (result != null)
                result.Hide();
        }

        public void Highlight(string uid)
        {
            // Unlike the other lookups, this one skips null entries in the array.
            var button = _buttons.FirstOrDefault(x => x != null && x.Uid == uid);
            if (button != null)
                button.Highlight();
        }

        public void Shade(string uid)
        {
            var button = _buttons.FirstOrDefault(x => x.Uid == uid);
            if (button != null)
                button.Shade();
        }

        public void Listen(Action<string> onClick, Action onActive)
        {
            _onActive = onActive;
            for (var index = 0; index < _buttons.Length; index++)
            {
                // Copied into a local on each pass so every lambda keeps its own button. Uid is
                // read when the button is clicked, so a slot reused by Add reports its new uid.
                var button = _buttons[index];
                _buttons[index].Listen(() => { onClick(button.Uid); });
            }
        }

        public override void Unlisten()
        {
            foreach (var uiQuestButton in _buttons)
                if (uiQuestButton) uiQuestButton.Unlisten();
        }

        private void OnEnable()
        {
            // An enable that happens before Listen has stored a callback does nothing.
            if (_onActive != null)
                _onActive.Invoke();
        }
    }
}
