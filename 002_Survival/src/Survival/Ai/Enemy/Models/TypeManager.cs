namespace Survival.Ai.Enemy.Models
{
    /// <summary>
    /// The manager class that runs an enemy (see EnemyFabric).
    /// </summary>
    public enum TypeManager
    {
        Zombie,
        Swimmer,
        SwimmerOnRaft,
        Commando,
        CommandoOnRaft,
        ZombieSoldier,
        ZombieSoldierWalking,
        Shark
    }
}
