/*
 * Forwards damage amounts to two screen effects after scaling them down: general damage by 6, zone
 * damage by 8.
 */
using Acme.Gui.Abstractions;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Views.Panels
{
    
    public class UIHudDamagePanel : AbstractPanel
    {
        [SerializeField]
        private UIAlphaDecaying _damageScreen;

        [SerializeField]
        private UIZoneDamage _zoneDamage;

        public void OnDamage(int amount)
        {
            // 12 damage gives 2.
            _damageScreen.Act(amount / 6f);
        }

        public void OnDamageZone(int amount, Vector3 damage)
        {
            // 16 damage gives 2; the damage vector is passed on unchanged.
            _zoneDamage.Act(amount / 8f, damage);
        }
    }
}
