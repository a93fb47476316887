namespace DefaultNamespace.Survival.Ai.Enemy.Interfaces
{
    /// <summary>
    /// Marks the components that act for an enemy (its move and attack parts).
    /// </summary>
    public interface IEnemyAct
    {
    }
}
