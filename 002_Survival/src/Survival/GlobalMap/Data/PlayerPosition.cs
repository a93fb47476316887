/*
 * PlayerPosition records whether the player is at an anchor or on an island, plus the island index
 * and anchor; a new one starts in the Anchor state at anchor 1. Trip records a journey's start and
 * finish anchors and a timer id.
 */
using System;
using Survival.Islands.Data;
using UnityEngine;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap.Data
{
    [Serializable]
    public class PlayerPosition
    {
        public Position State;
        public Index Island;
        public int Anchor;

        public PlayerPosition()
        {
            State = Position.Anchor;
            Anchor = 1;
        }
        
        public override string ToString()
        {
            return $"State = {State}, Island = {Island}, Anchor = {Anchor}";
        }
    }

    [System.Serializable]
    public class Trip
    {
        public int Start;
        public int Finish;
        public int IdTimer;

        public Trip(int start = 0, int finish = 0, int timer = 0)
        {
            Start = start;
            Finish = finish;
            IdTimer = timer;
        }

        /// <summary>
        /// Returns to the same all-zero state the default constructor gives.
        /// </summary>
        public void ResetTrip()
        {
            Start = 0;
            Finish = 0;
            IdTimer = 0;
        }
        
        public override string ToString()
        {
            return $"from {Start} to {Finish} _ timerId-{IdTimer}";
        }
    }
}
