/*
 * HUD quest button panel. It relays taps to a callback, plays new, red-mark and done animations,
 * and sets the quest icon and a value/max counter. Any animator may be left unassigned, and calls
 * to it are then skipped.
 */
using System;
using Acme.Gui.Abstractions;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;
using Survival.Widgets.UI.Button;

namespace Quests.UI
{
    public class UINewHudQuestPanel: AbstractPanel
    {
        /// <summary>
        /// Hash of the "Show" trigger. It sets the same parameter as the string form used in
        /// NewQuest.
        /// </summary>
        private readonly int SHOW = Animator.StringToHash("Show");
        
        [SerializeField] private UISimpleButton _questButton;
        [SerializeField] private Image _questIcon;
        [SerializeField] private Animator _newQuestController;
        [SerializeField] private Animator _redMarkController;
        [SerializeField] private Animator _doneQuestController;
        [SerializeField] private Text _counter;
        
        /// <summary>
        /// A tap first hides the red mark, then calls onQuest.
        /// </summary>
        public void Listen(Action onQuest) => _questButton.Listen(() =>
        {
            if (_redMarkController != null)
            {
                _redMarkController.SetTrigger("Hide");   
            }
            onQuest.Invoke();
        }); 
        public override void Unlisten() => _questButton.Unlisten();

        public void NewQuest()
        {
            if (_newQuestController != null)
            {
                _newQuestController.SetTrigger("Show");
            }

            if (_redMarkController != null)
            {
                _redMarkController.SetTrigger(SHOW);
            }
        }

        public void DoneQuest()
        {
            if (_doneQuestController != null)
            {
                _doneQuestController.SetTrigger(SHOW);
            }
        }

        public void Show(bool cond)
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so
            // calls made after destruction simply return.
            if(this == null || gameObject == null) return;   
            gameObject.SetActive(cond);
        }
        
        public void SetQuestIcon(string icon)
        {
            if(this == null || gameObject == null) return;
            _questIcon.sprite = UISupport.GetSprite(icon);
        }
        
        public void SetCounter(int value, int max)
        {
            if(this == null || gameObject == null) return;
            // With value 2 and max 5 this shows "2/5". A max of zero or less clears the text.
            if (max > 0)
                _counter.text = $"{value}/{max}";
            else
                _counter.text = string.Empty;
        }
    }
}
