using System;

namespace Survival.Weapon.Models
{
    /// <summary>
    /// A weapon of the belt, by the uid of its item.
    /// </summary>
    [Serializable]
    public class WeaponModel
    {
        public string Uid;
    }
}
