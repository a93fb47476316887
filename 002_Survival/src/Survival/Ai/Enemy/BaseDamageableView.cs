using System;
using System.Collections;
using DamageSystem;
using DG.Tweening;
using Markers.Models;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Enemy
{
    /// <summary>
    /// Body of a live enemy: its red marker (a click aims the player at it), the death animation
    /// and healing over time; after death it is the corpse of DamageView.
    /// </summary>
    public class BaseDamageableView : DamageView
    {
        private static readonly Color EnemyMarkerColor = new Color(0.83137256f, 0.09411765f, 0.09411765f);

        [Inject]
        protected EnemyCaster _caster;

        protected Marker _markerForEnemy;

        private Coroutine _restore;

        /// <summary>
        /// One marker per enemy; a pulsing one draws attention (the shark biting the raft).
        /// </summary>
        public virtual void CreateEnemyMarker(bool pulse = false)
        {
            if (_markerForEnemy != null || _model == null)
                return;
            _markerForEnemy = new Marker(_model.Uid + gameObject.GetInstanceID(), _model.MarkerIcon, transform.position, 15f,
                EnemyMarkerColor, EnemyMarkerColor, pulse, true, false, () => _caster.AttackEnemy(this), false);
            _listenMarker.Fire(_markerForEnemy);
        }

        public void DestroyEnemyMarker()
        {
            if (_markerForEnemy == null)
                return;
            _unlistenMarker.Fire(_markerForEnemy);
            _markerForEnemy = null;
        }

        /// <summary>
        /// The enemy is dead: no more healing and no enemy marker.
        /// </summary>
        public void OnDie()
        {
            StopRestoreHP();
            DestroyEnemyMarker();
        }

        /// <summary>
        /// Sets the Animator trigger and calls onEnd once the animation's time has passed.
        /// </summary>
        public void StartDieAnimation(string trigger, float time, Action onEnd)
        {
            var animator = GetComponent<Animator>();
            if (animator != null)
                animator.SetTrigger(trigger);
            DOVirtual.DelayedCall(time, () =>
            {
                if (this != null)
                    onEnd?.Invoke();
            });
        }

        /// <summary>
        /// Calls onTick(false) once a second, ticks times, then onTick(true). A new call replaces
        /// a running one.
        /// </summary>
        public void RestoreHP(float ticks, Action<bool> onTick)
        {
            StopRestoreHP();
            _restore = StartCoroutine(Restore(ticks, onTick));
        }

        public void StopRestoreHP()
        {
            if (_restore == null)
                return;
            StopCoroutine(_restore);
            _restore = null;
        }

        private IEnumerator Restore(float ticks, Action<bool> onTick)
        {
            for (var i = 0; i < ticks; i++)
            {
                yield return new WaitForSeconds(1f);
                onTick(false);
            }
            _restore = null;
            onTick(true);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            ScaleMarker(_markerForEnemy, Vector3.up);
        }
    }
}
