using System.Collections.Generic;
using UnityEngine;

namespace Survival.Weapon.Models
{
    /// <summary>
    /// Asset listing the weapons; looked up by item uid.
    /// </summary>
    [CreateAssetMenu(menuName = "Survival/WeaponModels", fileName = "WeaponModels")]
    public class WeaponModels : ScriptableObject
    {
        [SerializeField] private List<WeaponModel> _weapons = new List<WeaponModel>();

        /// <summary>The weapon of that uid, or null.</summary>
        public WeaponModel Get(string uid)
        {
            return _weapons.Find(weapon => weapon.Uid == uid);
        }
    }
}
