using UnityEngine;

namespace DamageSystem.Interfaces
{
    /// <summary>
    /// A damageable view; ViewDamage is the point health bars and markers follow.
    /// </summary>
    public interface IDamageView
    {
        Transform ViewDamage { get; }
    }
}
