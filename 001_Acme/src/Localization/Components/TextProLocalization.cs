/*
 * Shows text from the sibling TextLocalization on a TextMeshPro label, applying the case chosen in
 * _case. It registers its Refresh as the listener on every enable.
 */
using System;
using Acme.Localization.Enums;
using TMPro;
using UnityEngine;

namespace Acme.Localization.Components
{
    [RequireComponent(typeof(TextMeshPro))]
    [RequireComponent(typeof(TextLocalization))]
    public sealed class TextProLocalization : MonoBehaviour
    {
        [SerializeField] private TextCase _case;

        private TextMeshPro _label;

        private void OnEnable()
        {
            _label = GetComponent<TextMeshPro>();
            GetComponent<TextLocalization>().Listen(Refresh);
        }

        private void Refresh(string value)
        {
            // For example, 'play' with Upper becomes 'PLAY', with Lower becomes 'play', and Normal
            // passes it unchanged.
            _label.text = _case == TextCase.Normal ? value : _case == TextCase.Upper ? value.ToUpperInvariant() : value.ToLowerInvariant();
        }
    }
}
