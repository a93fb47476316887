using System;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.Interfaces
{
    /// <summary>
    /// Movement part of an enemy prefab, driven by its manager's Step table.
    /// </summary>
    public interface IEnemyMove
    {
        void Idle(params string[] parameters);

        void Move(Vector3 point, float time);

        void StartAnimation(string uid, Action endAnimation = null);

        void StartAnimation(int index, Action endAnimation = null);

        /// <summary>
        /// Starts moving to the nearest target and returns it, or null when there is none.
        /// </summary>
        GameObject MoveToNearObject(float acceleration, Action endMove = null);

        void MoveTo(float acceleration, Action startAttack = null);

        void SetUid(string uid);

        void Stop();

        void Pause();

        void Resume();
    }
}
