/*
 * Bundles the six quest signals so they can be injected as one object. Five carry a quest uid
 * string, and QuestStepStart carries a string and an int. Each signal type passes itself as
 * Zenject's last type parameter. TutorialManager fires Awake to wake a quest, and both it and
 * QuestTextMessage listen to Done.
 */
using Zenject;

namespace Quests.Signals
{
    public class QuestSignals
    {
        public readonly QuestAwake Awake;
        public readonly QuestStart Start;
        public readonly QuestFinish Finish;
        public readonly QuestDone Done;
        public readonly QuestChange Change;
        public readonly QuestStepStart QuestStepStart;

        public QuestSignals(QuestAwake awake, QuestStart start, QuestFinish finish, QuestDone done,
                            QuestChange change, QuestStepStart questStepStart)
        {
            Awake = awake;
            Start = start;
            Finish = finish;
            Done = done;
            Change = change;
            QuestStepStart = questStepStart;
        }
    }

    public class QuestAwake : Signal<string, QuestAwake>
    {

    }

    public class QuestStart : Signal<string, QuestStart>
    {

    }

    public class QuestFinish : Signal<string, QuestFinish>
    {

    }

    public class QuestDone : Signal<string, QuestDone>
    {

    }

    public class QuestChange : Signal<string, QuestChange>
    {

    }
    
    public class QuestStepStart : Signal<string, int, QuestStepStart>
    {
        
    }
}
