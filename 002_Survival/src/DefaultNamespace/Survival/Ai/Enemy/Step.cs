/*
 * A node in an enemy's transition table. Id names the step, and each Transtion field gives the Id
 * to go to when the action ends as Done, Fail or AddAction. The shorter constructors leave the
 * missing transitions at 0, which sends those ends back to Step 0.
 */
namespace DefaultNamespace.Survival.Ai.Enemy
{
    public class Step
    {
        public int Id;
        public int TranstionWhenDone;
        public int TranstionWhenFail;
        public int TranstionWhenAddAction;

        public Step(int id, int transtionWhenDone)
        {
            Id = id;
            TranstionWhenDone = transtionWhenDone;
        }

        public Step(int id, int transtionWhenDone, int transtionWhenFail)
        {
            Id = id;
            TranstionWhenDone = transtionWhenDone;
            TranstionWhenFail = transtionWhenFail;
        }

        public Step(int id, int transtionWhenDone, int transtionWhenFail, int transtionWhenAddAction)
        {
            Id = id;
            TranstionWhenDone = transtionWhenDone;
            TranstionWhenFail = transtionWhenFail;
            TranstionWhenAddAction = transtionWhenAddAction;
        }
    }
}
