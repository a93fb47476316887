/*
 * Shows a quest's conditions in a fixed set of serialized slots. Each visible slot gets one
 * condition's icon and its progress as "count/max" text.
 */
using System.Collections.Generic;
using Survival.Windows.Panels;
using UnityEngine;

namespace Prefabs.Ui.UI_New.Quests
{
    public class UIConditionsSubPanel : MonoBehaviour
    {
        [SerializeField] private UIQuestCondition[] _conditions;

        public void Set(List<QuestsNewManager.Condition> conditions)
        {
            // Every slot is hidden first, so slots past the new list stay hidden when a shorter
            // list replaces a longer one.
            for (int i = 0; i < _conditions.Length; i++)
            {
                if (_conditions[i].gameObject.activeSelf)
                {
                    _conditions[i].gameObject.SetActive(false);
                }
            }
            // The list may hold no more entries than there are slots. Slot i shows condition i.
            for (int i = 0; i < conditions.Count; i++)
            {
                if (!_conditions[i].isActiveAndEnabled)
                {
                    _conditions[i].gameObject.SetActive(true);
                }
                QuestsNewManager.Condition cond = conditions[i];
                // A Count of 3 with a Max of 5 shows "3/5".
                _conditions[i].Set(cond.Icon, $"{string.Empty}{cond.Count}/{cond.Max}");
            }
        }
    }
}
