using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai.Enemy.Interfaces
{
    /// <summary>
    /// One live enemy: its model, its object and the calls the game makes on it.
    /// </summary>
    public interface IEnemyManager
    {
        string GetUid { get; }

        string GetTruncateUid { get; }

        EnemyModel GetModel { get; }

        GameObject GetObject { get; }

        void DoDamage(float damage);

        void Destroy();

        void Pause();

        void Resume();
    }
}
