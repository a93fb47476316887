namespace DefaultNamespace.Survival.Ai.Enemy
{
    /// <summary>
    /// How an enemy action ended; picks the transition of the current Step.
    /// </summary>
    public enum TypeEndAction
    {
        Done,
        Fail,
        AddAction
    }
}
