using System;

namespace Survival.Ai.Enemy.Interfaces
{
    /// <summary>
    /// Attack part of an enemy prefab, driven by its manager's Step table.
    /// </summary>
    public interface IEnemyAttack
    {
        void Listen();

        void Unlisten();

        void SetUid(string uid);

        void MeleeAttack(params string[] parameters);

        void StartAnimation(string uid, Action endAnimation = null);

        void StartTimerForNextAttack();

        void Stop();

        void Pause();

        void Resume();
    }
}
