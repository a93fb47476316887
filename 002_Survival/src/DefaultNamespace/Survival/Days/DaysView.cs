/*
 * Places each sun-state image vertically by the sun's state, 48 units apart, and tints it white at
 * 72 or less, gray above. SetDays shows the day count.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.Survival.Days
{
    public class DaysView : AbstractPanel
    {
        [SerializeField] private Text _amountDays;
        [SerializeField] private List<Image> _states;

        public void RotateSun(float state)
        {
            for (int i = 0; i < _states.Count; i++)
            {
                // For example, state 0.5 and i = 1 give 48 - 48 + 27 + 96 = 123, which is gray.
                var angle = 96 * state - i * 48 + 27 + 96;
                _states[i].transform.localPosition = new Vector3(_states[i].transform.localPosition.x, angle);
                _states[i].color = angle <= 72 ? Color.white : Color.gray;
            }
        }

        public void SetDays(int amount)
        {
            _amountDays.text = amount.ToString();
        }
    }
}
