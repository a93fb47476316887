/*
 * Set fills every part of the entry from its arguments and chooses which buttons appear from the
 * quest state. Listen and Unlisten bind and release the take and show buttons, and SetTexts
 * localizes the take label.
 */
using System;
using System.Collections.Generic;
using Acme.Localization.Controllers;
using InteractableInterface.StandartView;
using Other.UISupport;
using Prefabs.Ui.UI_New.Quests;
using Quests;
using Quests.Enums;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    /// <summary>
    /// One quest of the quest log: number, icon, text, conditions and rewards. A completed quest
    /// offers its take button; an active one whose next step is found on the map offers its show
    /// button.
    /// </summary>
    public class UIQuestSubPanel : MonoBehaviour
    {
        [SerializeField] private Text _number;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _description;
        [SerializeField] private UIConditionsSubPanel _conditions;
        [SerializeField] private UIUpgradableResultSlot[] _rewards = new UIUpgradableResultSlot[0];
        [SerializeField] private UISimpleButton _take;
        [SerializeField] private Text _takeText;
        [SerializeField] private UISimpleButton _show;
        [SerializeField] private GameObject _done;
        [SerializeField] private GameObject _doneFrame;

        public void Set(string number, string icon, string description, List<QuestsNewManager.Condition> conditions,
            Quest.Reward[] rewards, QuestState state, string show, bool gotoMap)
        {
            _number.text = number;
            _icon.SetSprite(icon);
            _description.text = description;
            _conditions.Set(conditions);
            for (var i = 0; i < _rewards.Length; i++)
            {
                // A reward slot appears only when the array reaches its index and that reward has
                // an item. With 4 slots and 2 rewards, slots 2 and 3 are hidden; a null array
                // hides every slot.
                var shown = rewards != null && i < rewards.Length && rewards[i].Item != null;
                _rewards[i].gameObject.SetActive(shown);
                if (shown)
                {
                    _rewards[i].Set(rewards[i].Item, rewards[i].Amount, true);
                }
            }

            _take.gameObject.SetActive(state == QuestState.Completed);
            // Take needs Completed, show needs Active together with gotoMap, and the done mark
            // needs Done, so at most one of the three appears for any state.
            _show.gameObject.SetActive(state == QuestState.Active && gotoMap);
            SetActive(_done, state == QuestState.Done);
            // Each Set clears the frame, so SetDoneFramework must come after Set for the frame to
            // stay.
            SetActive(_doneFrame, false);
            // The show argument becomes the uid of the InteractableComponent on the show button;
            // without that component it is ignored.
            var interactable = _show.GetComponent<InteractableComponent>();
            if (interactable != null)
            {
                interactable.SetComponentUid(show);
            }
        }

        public void SetTexts(LocalizationManager localization)
        {
            _takeText.text = localization.Get("Buttons.Take").ToUpper();
        }

        public void Listen(Action onTake, Action onShow)
        {
            _take.Listen(onTake);
            _show.Listen(onShow);
        }

        public void Unlisten()
        {
            _take.Unlisten();
            _show.Unlisten();
        }

        /// <summary>Frames the quest to point the player at it.</summary>
        public void SetDoneFramework()
        {
            SetActive(_doneFrame, true);
        }

        /// <summary>
        /// Skips unassigned optional objects such as the done mark and frame.
        /// </summary>
        private static void SetActive(GameObject target, bool active)
        {
            if (target != null)
            {
                target.SetActive(active);
            }
        }
    }
}
