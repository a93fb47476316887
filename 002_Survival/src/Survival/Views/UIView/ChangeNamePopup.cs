/*
 * Popup for editing a nickname. Listen wires the buttons, fills the input field and starts
 * checking every edit. An edit that fails the patterns is rolled back to the last accepted text.
 * Leaving the field empty restores the nick that was passed to Listen. Accept hands the field's
 * current text to its callback.
 */
using System;
using System.Text.RegularExpressions;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class ChangeNamePopup : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _accept;
        [SerializeField] private UISimpleButton _cancel;
        [SerializeField] private InputField _inputField;

        /// <summary>
        /// A name is accepted only when it matches both patterns. _notNumber requires that the
        /// first character is not a digit, so "7abc" is rejected.
        /// </summary>
        private string _alphaNumeric = @"^[\w][\s\w-+]*$";
        private string _notNumber = @"^[\D]";

        /// <summary>
        /// _prevNick is the last text that passed the check, and _mainPrevNick is the nick given to
        /// Listen.
        /// </summary>
        private string _prevNick;
        private string _mainPrevNick;


        public override void Unlisten()
        {
            _close.Unlisten();
            _accept.Unlisten();
            _cancel.Unlisten();
            _inputField.onValueChanged.RemoveAllListeners();
        }

        public void Listen(Action onClose, Action<string> onAccept, Action onCancel, string nick)
        {
            _close.Listen(onClose);
            // The field is read when accept is pressed, not when Listen runs.
            _accept.Listen(() => onAccept(_inputField.text));
            _cancel.Listen(onCancel);

            // Moves the popup to the end of its siblings so it draws above them.
            transform.SetAsLastSibling();
            _inputField.onValueChanged.AddListener(CheckName);
            _inputField.onEndEdit.AddListener(CheckNameEndEdit);
            _inputField.characterLimit = 21;
            _inputField.text = nick;
            _prevNick = nick;
            _mainPrevNick = nick;
        }

        private void CheckName(string nick)
        {
            if (string.IsNullOrEmpty(nick))
            {
                // An empty field is allowed during editing so the name can be retyped from
                // scratch.
                _prevNick = string.Empty;
                return;
            }
            if (Regex.IsMatch(nick, _alphaNumeric) && Regex.IsMatch(nick, _notNumber))
            {
                _prevNick = nick;
                return;
            }

            // Writing the text raises onValueChanged again with the last accepted value. That
            // value passes the check, so the rollback does not repeat.
            _inputField.text = _prevNick;
            // Puts focus back on the field so typing can go on after the rollback.
            _inputField.ActivateInputField();
        }

        private void CheckNameEndEdit(string nick)
        {
            if (string.IsNullOrEmpty(nick))
            {
                _inputField.text = _mainPrevNick;
            }
        }
    }
}
