using Acme.Gui.Interfaces;
using Statistics.Signals;
using Survival.Windows.Panels;
using UnityEngine;

namespace Quests.UI
{
    /// <summary>
    /// The HUD quest button: icon and "count/max" of the current step of the quest it stands for,
    /// a "new quest" animation, and a tap counted as "interface.quest" that opens the quest list
    /// beside the inventory.
    /// </summary>
    public class NewHudQuestManager : IHud, IPanel
    {
        private readonly UINewHudQuestPanel _panel;
        private readonly QuestsDatabase _db;
        private readonly StatisticsInc _statisticsInc;
        private readonly HudControlsManager.Transitions _transitions;
        private bool _isNew = true;

        public NewHudQuestManager(UINewHudQuestPanel panel, QuestsDatabase db, StatisticsInc statisticsInc,
            HudControlsManager.Transitions transitions)
        {
            _transitions = transitions;
            _panel = panel;
            _db = db;
            _statisticsInc = statisticsInc;
        }

        public string Uid => "NewHudQuest";

        public void Attach(Transform parent) => _panel.Attach(parent);

        public void Detach() => _panel.Detach();

        public void Listen() => _panel.Listen(() =>
        {
            _statisticsInc.Fire("interface.quest");
            _transitions.Backpack.Fire(QuestsNewManager.QuestsUid);
        });

        public void Unlisten() => _panel.Unlisten();

        /// <summary>
        /// Shows or hides the button; a non-null entry also sets its icon and counter.
        /// </summary>
        public void ShowButton(bool show, QuestEntry entry)
        {
            _panel.Show(show);
            var quest = entry == null ? null : _db.Get(entry.Uid);
            if (quest == null)
                return;

            _panel.SetQuestIcon(entry.Icon);
            for (var i = 0; i < quest.Conditions.Count && i < entry.Conditions.Count; i++)
            {
                var now = (int) entry.Conditions[i].Value;
                if (now < quest.Conditions[i].Value || i == quest.Conditions.Count - 1)
                {
                    _panel.SetCounter(now, quest.Conditions[i].Value);
                    return;
                }
            }
            _panel.SetCounter(0, 0);
        }

        /// <summary>
        /// Plays the "new quest" animation unless ShowNew(false) turned it off.
        /// </summary>
        public void ShowNewQuest()
        {
            if (_isNew)
                _panel.NewQuest();
        }

        public void ShowNew(bool on) => _isNew = on;

        public void SetVisible(bool on) => _panel.Show(on);
    }
}
