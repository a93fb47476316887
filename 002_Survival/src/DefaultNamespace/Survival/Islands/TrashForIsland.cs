/*
 * Serializable pair of a uid and a place index; the place is hidden in the Inspector and is set
 * only through the constructor or by code.
 */
using System;
using UnityEngine;

namespace DefaultNamespace.Survival.Islands
{
    [Serializable]
    public class TrashForIsland
    {
        public string Uid;
        [HideInInspector]
        public int Place;

        public TrashForIsland(string uid, int place)
        {
            Uid = uid;
            Place = place;
        }
    }
}
