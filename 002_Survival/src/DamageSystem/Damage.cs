/*
 * Routes a hit on a game object to the enemy system and records statistics. DoDamage accepts only
 * objects tagged Enemy that the enemy factory maps to a manager. For a nonzero value it applies
 * the damage, fires two statistics events keyed by the enemy's uid and its truncated uid, and
 * returns true. Damaged pairs a hit object with a value.
 */
using DamageSystem.Interfaces;
using Statistics.Signals;
using Survival.Ai.Enemy;
using Things;
using UnityEngine;

namespace DamageSystem
{
    public class Damaged
    {
        public GameObject Object;
        public float Value;
    }

    public class DamageManager
    {
        private readonly EnemyFabric _enemyFabric;
        private readonly Construct.Controllers.Builder _builder;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly HelthBar.HealthBarManager _barManager;

        public DamageManager(EnemyFabric enemyFabric, HelthBar.HealthBarManager barManager, 
                             Construct.Controllers.Builder builder, StatisticsAdd statisticsAdd)
        {
            _enemyFabric = enemyFabric;
            _builder = builder;
            _statisticsAdd = statisticsAdd;
            _barManager = barManager;
        }

        public bool DoDamage(GameObject gameObject, float value)
        {
            string tag = gameObject.tag;
            if (tag == null || tag != "Enemy")
            {
                return false;
            }
            var enemyManager = _enemyFabric.GetManager(gameObject);
            if (enemyManager == null)
            {
                return false;
            }
            // A zero value changes nothing and returns false.
            if (value != 0f)
            {
                enemyManager.DoDamage(value);
                
                _statisticsAdd.Fire($"player.damage.{enemyManager.GetUid}", value);
                _statisticsAdd.Fire($"show.damage.{enemyManager.GetTruncateUid}", value);
                return true;
            }
            return false;
        }
    }
}
