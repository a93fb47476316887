/*
 * Relays the player's damage signals to the damage panel: Listen subscribes OnDamage and
 * OnDamageZone, and Unlisten removes the same two handlers, while Attach and Detach only move the
 * view under a parent. The source string of either signal is dropped; only the amount and, for the
 * positional signal, the world position reach the view.
 */
using Acme.Gui.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The HUD's damage flash: a hit on the player flashes the screen, and a hit from a place
    /// also shows the side it came from.
    /// </summary>
    public class HudDamageManager : IHud
    {
        private readonly UIHudDamagePanel _view;
        private readonly Damage _damage;
        private readonly DamageWithPosition _damageWithPosition;

        public HudDamageManager(UIHudDamagePanel view, Damage damage, DamageWithPosition damageWithPosition)
        {
            _view = view;
            _damage = damage;
            _damageWithPosition = damageWithPosition;
        }

        public string Uid => "Damage";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _damage.Listen(OnDamage);
            _damageWithPosition.Listen(OnDamageZone);
        }

        /// <summary>
        /// Pairs with Listen: it removes exactly the two handlers that Listen added.
        /// </summary>
        public void Unlisten()
        {
            _damage.Unlisten(OnDamage);
            _damageWithPosition.Unlisten(OnDamageZone);
        }

        private void OnDamage(string source, int amount)
        {
            _view.OnDamage(amount);
        }

        private void OnDamageZone(string source, int amount, Vector3 position)
        {
            _view.OnDamageZone(amount, position);
        }
    }
}
