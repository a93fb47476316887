/*
 * Holds the resource list set in the asset and looks resources up by uid.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Ux
{
    /// <summary>
    /// All harvestable resources by uid.
    /// </summary>
    [CreateAssetMenu(fileName = "Resources", menuName = "Survival/Resources")]
    public class ResourcesDataBase : ScriptableObject
    {
        [SerializeField] private List<Resource> _list = new List<Resource>();

        public Resource Find(string uid)
        {
            // List.Find returns the first entry whose uid matches, or null when none does.
            return _list.Find(x => x.Uid == uid);
        }
    }
}
