/*
 * Shows text from the sibling TextLocalization on a legacy TextMesh, converting its case with the
 * invariant culture according to _case.
 */
using System;
using Acme.Localization.Enums;
using TMPro;
using UnityEngine;

namespace Acme.Localization.Components
{
    [RequireComponent(typeof(TextMesh))]
    [RequireComponent(typeof(TextLocalization))]
    public sealed class TextMeshLocalization : MonoBehaviour
    {
        [SerializeField] private TextCase _case;

        private TextMesh _label;

        private void OnEnable()
        {
            _label = GetComponent<TextMesh>();
            // Registers on every enable, which replaces any listener that another component set on
            // the same TextLocalization.
            GetComponent<TextLocalization>().Listen(Refresh);
        }

        private void Refresh(string value)
        {
            // Unity's overloaded null check catches a destroyed component or a missing TextMesh,
            // and in either case the text is left unchanged.
            if (this == null || this.gameObject == null || _label == null)
                return;
            _label.text = _case == TextCase.Normal ? value : _case == TextCase.Upper ? value.ToUpperInvariant() : value.ToLowerInvariant();
        }
    }
}
