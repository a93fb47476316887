/*
 * Serializable pairing of a drop container with a place slot, which defaults to -1.
 */
using DropContainers;
using Survival.Islands.ResOnIsland;
using UnityEngine;

namespace Survival.Islands.Data
{
    [System.Serializable]
    public class DropContainersForIsland
    {
        public DropContainerComponent Container;
        public int Place=-1;
    }
}
