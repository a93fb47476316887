/*
 * Shows text from the sibling TextLocalization on a Unity UI Text and applies the configured case.
 * It registers in Awake, replacing any listener already set on that TextLocalization.
 */
using System;
using Acme.Localization.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Acme.Localization.Components
{
    [RequireComponent(typeof(Text), typeof(TextLocalization))]
    public sealed class UiTextLocalization : MonoBehaviour
    {
        [SerializeField] private TextCase _case;

        private Text _label;
        private TextLocalization _localization;

        private void Awake()
        {
            _label = GetComponent<Text>();
            _localization = GetComponent<TextLocalization>();
            _localization.Listen(Refresh);
        }

        public void Refresh(string value)
        {
            // Returns early when this component, its object, or either required sibling has been
            // destroyed.
            if (this == null || this.gameObject == null || this.GetComponent<Text>() == null ||
                this.GetComponent<TextLocalization>() == null)
            {
                return;
            }

            try
            {
                // Null or empty values are ignored, so the label keeps its current text.
                if (!string.IsNullOrEmpty(value))
                {

                    if (_label == null)
                    {
                        _label = GetComponent<Text>();
                    }

                    if (_label == null)
                    {
                        Debug.LogError("[UiTextLocalization] Refresh Label is null");
                        return;
                    }
                    // Uses the invariant culture, so for example 'level' with Upper always becomes
                    // 'LEVEL', whatever the device locale.
                    _label.text = _case == TextCase.Normal ? value : _case == TextCase.Upper ? value.ToUpperInvariant() : value.ToLowerInvariant();
                }
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("[{0}] can't Refresh({1})\n\n{2}", GetType(), value, ex.Message);
                Debug.LogErrorFormat("[{0}] can't Refresh({1}) in object {2}", GetType(), value, base.name);
            }
        }
    }
}
