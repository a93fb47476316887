namespace Survival.Ai.Enemy.Models
{
    /// <summary>
    /// Kinds of enemies; the name is the enemy's uid (EnemyModel.Uid, the Managers asset).
    /// </summary>
    public enum EnemyIndex
    {
        Zombie,
        ZombieSwimmer,
        ZombieSwimmerOnRaft,
        ZombieCommando,
        ZombieCommandoOnRaft,
        ZombieSoldier,
        ZombieSoldierWalking,
        Shark
    }
}
