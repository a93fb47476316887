/*
 * Inspector asset mapping enemy uids to a TypeManager value. Get searches a list copy of the array
 * by uid and, when nothing matches, logs an error and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Islands.Data.Enemies
{
    [CreateAssetMenu(menuName = "Enemy/Managers", fileName = "Managers")]
    public class Managers : ScriptableObject
    {
        [SerializeField] 
        private EnemyManagerData[] _enemiesManagersData;
        
        public EnemyManagerData Get(string uid)
        {
            var data = GetEnemiesManagers().Find(m => m.Uid == uid);
            
            if (data == null)
            {
                Debug.LogError("[Survival.Islands.Data.Enemies.Managers] can't find manager for enemy with uid = " + uid + ".\nAnd return null.");
            }
            
            return data;
        }
        
        /// <summary>
        /// ToList builds a new list on every call, so each Get allocates, and callers cannot alter
        /// the array through the result.
        /// </summary>
        public List<EnemyManagerData> GetEnemiesManagers()
        {
            return _enemiesManagersData.ToList();
        }
    }

    [Serializable]
    public class EnemyManagerData
    {
        public string      Uid;
        public TypeManager Manager;
    }
}
