/*
 * Trigger volume that tracks the player: each physics step inside it sets the found flag and
 * records the position, and leaving clears the flag while the last coordinates stay.
 */
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class ZombieVision : MonoBehaviour
    {
        public PlayerPosition PlayerPos = new PlayerPosition();

        private void OnTriggerExit(Collider other)
        {
            if (other.tag == "Player")
                PlayerPos.IsPlayerFound = false;
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.tag == "Player")
            {
                PlayerPos.IsPlayerFound = true;
                PlayerPos.Coords = other.transform.position;
            }
        }
        
        /// <summary>
        /// Mutable holder read each frame by SoldierMove and SoldierAttack through their vision
        /// arrays.
        /// </summary>
        public class PlayerPosition
        {
            public bool IsPlayerFound;
            public Vector3 Coords;
        }
    }
}
