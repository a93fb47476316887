/*
 * Creates the soldier's enemy map marker once, in a fixed red, and sends it to _listenMarker; the
 * model uid plus the instance id keeps markers of soldiers sharing a model distinct, and the
 * marker's action asks _caster to attack this enemy.
 */
using Markers.Models;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class SoldierDamagable : BaseDamageableView
    {
        public override void CreateEnemyMarker(bool pulse)
        {
            if (_markerForEnemy == null)
            {
                var markerColor = new Color(0.83137256f, 0.09411765f, 0.09411765f);
                _markerForEnemy = new Marker(_model.Uid+gameObject.GetInstanceID(),_model.MarkerIcon,transform.position, 15,markerColor, markerColor,false,true,false,
                    ()=>_caster.AttackEnemy(this), false);
                _listenMarker.Fire(_markerForEnemy);
            }
        }
    }
}
