using System;

namespace Survival.Weapon.Models
{
    /// <summary>
    /// A weapon of the belt, by the uid of its item: the damage of a hit, how far it reaches and,
    /// for a ranged weapon, the item each shot spends.
    /// </summary>
    [Serializable]
    public class WeaponModel
    {
        public string Uid;
        public float Damage;
        public float Distance;
        /// <summary>Empty for a weapon that spends nothing.</summary>
        public string Ammo;
    }
}
