/*
 * Links quest starts and completions in the quest manager to the HUD quest button. The button
 * shows only while the "QuestStartUid" observer holds a value. It points at the main quest when
 * one is given, otherwise at the entry itself. Once no quests remain, the whole HUD is hidden.
 * Zenject calls Initialize at startup, which sets the button with no quest.
 */
using Observer;
using Observer.Interfaces;
using Quests.Signals;
using Zenject;
using Quests.UI;
using Survival.Windows.Panels;
using System;
using UnityEngine;

namespace Quests
{
    public class QuestStarter : IInitializable
    {
        private readonly QuestsNewManager _questsManager;
        private readonly NewHudQuestManager _hudManager;
        private IObserverLite<string> _questUid;

        public QuestStarter(QuestsNewManager questManager, ObserverManager observerManager, NewHudQuestManager hudManager)
        {
            _questsManager = questManager;
            _hudManager = hudManager;
            _questUid = observerManager.GetObserver<string>("QuestStartUid");
        }

        public void Listen(Action<Quest> onDone)
        {
            _questsManager.ListenDone(onDone);
        }

        public void Unlisten() => _questsManager.UnlistenDone();

        public void AddQuestToWindow(QuestEntry entry, QuestEntry mainQuest)
        {
            _questsManager.StartQuest(entry);
            _hudManager.ShowButton(ShowButton(), mainQuest == null ? entry : mainQuest); 
            _hudManager.ShowNewQuest();
            // Passes the tutorial-done state, read from EventQuestStarter's static flag, which
            // TutorialManager sets.
            bool isTutorial = EventQuestStarter.TutorialDone;
            _hudManager.ShowNew(isTutorial);
        }

        public void RefreshQuest(QuestEntry entry, QuestEntry mainQuest)
        {
            _questsManager.RefreshQuest(entry);
            _hudManager.ShowButton(ShowButton(), mainQuest == null ? entry : mainQuest);
        }
        
        public void DoneQuest(QuestEntry entry)
        {
            _questsManager.DoneQuest(entry);
            // When zero quests remain, the whole HUD panel is hidden, not just the button.
            if (_questsManager.Count == 0)
            {
                _hudManager.SetVisible(false);
            }
        }
        
        public void Initialize()
        {
            _hudManager.ShowButton(ShowButton(), null);
        }

        private bool ShowButton()
        {
            // A null uid hides the button, and any other value shows it.
            return _questUid.Value != null;
        }

    }
}
