namespace Quests.Enums
{
    /// <summary>
    /// Active until every condition is met, then Completed until its reward is taken, then Done.
    /// </summary>
    public enum QuestState
    {
        Active,
        Completed,
        Done
    }
}
