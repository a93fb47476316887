using System;

namespace Survival.Ai.Enemy.Models
{
    /// <summary>
    /// Fight data of one kind of enemy. Speeds are per second; AttackSpeed is attacks per second.
    /// </summary>
    [Serializable]
    public class EnemyModel
    {
        public string Uid;
        public string MarkerIcon;
        public float MaxHP;
        public float MinDamage;
        public float MaxDamage;
        public float AttackRange;
        public float AttackSpeed;
        public float MovementSpeed;
        public int Exp;

        public EnemyModel Clone()
        {
            return (EnemyModel)MemberwiseClone();
        }
    }
}
