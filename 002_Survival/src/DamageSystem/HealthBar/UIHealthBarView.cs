/*
 * Canvas panel that spawns inactive health bar instances under its own transform and reports
 * whether the panel itself is active.
 */
using Acme.Gui.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace DamageSystem.HealthBar
{
    public class UIHealthBarView : AbstractPanel
    {
        [SerializeField] private UIHealthBarPanel _healthBarPrefab;

        public UIHealthBarPanel Create()
        {
            var resultValue = Instantiate(_healthBarPrefab, transform, false);
            resultValue.gameObject.SetActive(false);
            return resultValue;
        }

        public bool IsActive => gameObject.activeSelf;
    }
}
