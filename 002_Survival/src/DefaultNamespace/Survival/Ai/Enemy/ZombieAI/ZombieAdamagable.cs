/*
 * Specializes the damageable view for zombies. When the body becomes lootable it registers one
 * pickup marker, sets the body bobbing up and down without end, and starts a tutorial message.
 * Picking the body up finishes that message and kills the bobbing tween.
 */
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using UnityEngine;
using Survival.Ai.Enemy;
using Survival.Signals;
using Survival.Windows;
using Zenject;
using DG.Tweening;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieAI
{
    public class ZombieAdamagable : BaseDamageableView
    {
        [Inject]
        private EventMessage _eventMessage;

        private bool _isFloat;

        /// <summary>
        /// Without a model it logs an error and does nothing. The marker is created and fired to
        /// _listenMarker only once, but every call starts another bob loop and sends the start
        /// message again.
        /// </summary>
        public override void CreateMarkerForPickUp()
        {
            if (_model == null)
            {
                Debug.LogError("Set Model for Set Marker");
                return;
            }

            if (_markerForPickUp == null)
            {
                _markerForPickUp = new Markers.Models.Marker(
                    _model.Uid + gameObject.GetInstanceID(),
                    "icon_loot_01",
                    transform.position,
                    6f,
                    new Color(0.15294118f, 0.654902f, 0.019607844f, 1f),
                    new Color(0.15294118f, 0.654902f, 0.019607844f, 1f),
                    true,
                    true,
                    true,
                    PickUp,
                    false
                );
                _markerForPickUp.IsAlwaysSelect = true;

                _listenMarker.Fire(_markerForPickUp);
            }

            ZombieFloat(0.03f, 1.5f);
            _eventMessage.Fire("Tutorial06.04", EventMessageType.Start);
        }

        /// <summary>
        /// Moves by delta over time seconds, then calls itself with the sign flipped. For example,
        /// +0.03 then −0.03 repeats, so the body oscillates around its start height until DOKill.
        /// </summary>
        private void ZombieFloat(float delta, float time)
        {
            transform.DOMove(transform.position + Vector3.up * delta, time).OnComplete(() =>
            {
                ZombieFloat(-delta, time);
            });
        }

        public override void OnPickup()
        {
            base.OnPickup();
            _eventMessage.Fire("Tutorial06.04", EventMessageType.Finish);
            // DOKill(false) stops the bob tween without completing it, so the body stays wherever
            // it is at that moment.
            transform.DOKill(false);
        }
    }
}
