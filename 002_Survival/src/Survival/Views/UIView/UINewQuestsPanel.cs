/*
 * Quest list panel that reuses sub-panels. Set grows the pool of UIQuestSubPanel instances to the
 * quest count, fills one per quest with its number, icon, localized description, conditions,
 * rewards and state, and hides any surplus panels. Listen binds take and show callbacks by
 * position, so it must run after Set for newly created panels to be bound. ShowQuest moves one
 * panel to the top.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Acme.Localization.Controllers;
using System;
using Survival.Windows.Panels;
using static Survival.Windows.Panels.QuestsNewManager;
using Things.Models;
using UnityEngine;
using Zenject;

#pragma warning disable 649

namespace Survival.Views.UIView
{
    public class UINewQuestsPanel : AbstractPanel
    {
        [SerializeField] private UIQuestSubPanel _questPrefab;
        [SerializeField] private Transform _rootTransform;

        [Inject] private LocalizationManager _localization;

        /// <summary>
        /// The pool never shrinks; panels past the current quest count stay inactive for reuse.
        /// </summary>
        private List<UIQuestSubPanel> _panels = new List<UIQuestSubPanel>();
        
        public void Set(List<QuestJson> quests)
        {
            for (int i = 0; i < quests.Count; i++)
            {
                if (_panels.Count <= i)
                {
                    var q = Instantiate(_questPrefab, _rootTransform, false);
                    _panels.Add(q);
                }
                
                GameObjectHelpers.Activate(_panels[i]);
                // Numbering starts at 1, so the third quest shows "3".
                var num = (i + 1).ToString();
                var quest = quests[i];
                var desc = _localization.Get("Quest.Description", quest.Uid);
                // The show key is "Show_" followed by the uid with dots turned into underscores,
                // so uid a.b becomes Show_a_b.
                var show = "Show_" + quest.Uid.Replace(".", "_");
                // gotoMap depends only on the first unfinished condition, meaning Count below Max.
                // It is true if that condition's key contains one of the craft, cook or take
                // prefixes or equals island.arrived. When every condition is done, it is false.
                var firstCondition = quest.Conditions.FirstOrDefault(x => x.Count < x.Max);
                var gotoMap = firstCondition != null && (
                                                           firstCondition.Key.Contains("craft.item.") ||
                                                           firstCondition.Key.Contains("Cook.") ||
                                                           firstCondition.Key.Contains("Take.") ||
                                                           firstCondition.Key.Equals("island.arrived")
                                                       );
                _panels[i].Set(num, quest.Icon, desc, quest.Conditions, quest.Rewards, quest.State, show, gotoMap);
                _panels[i].SetTexts(_localization);
            }

            for (int i = quests.Count; i < _panels.Count; i++)
            {
                GameObjectHelpers.Deactivate(_panels[i]);
            }
        }

        public void Listen(Action<int> onTake, Action<int> onShow)
        {
            for (int i = 0; i < _panels.Count; i++)
            {
                // j gives each lambda its own index rather than the shared loop variable.
                int j = i;
                _panels[i].Listen(() => onTake.Invoke(j), () => onShow.Invoke(j));
            }
        }

        public override void Unlisten()
        {
            foreach (UIQuestSubPanel panel in _panels)
            {
                panel.Unlisten();
            }
        }

        /// <summary>
        /// Indices at or past the pool size return without any change.
        /// </summary>
        public void ShowQuest(int index)
        {
            if (index >= _panels.Count)
            {
                return;
            }
            
            _panels[index].transform.SetAsFirstSibling();
            _panels[index].SetDoneFramework();
        }
    }
}
