using System.Collections.Generic;
using UnityEngine;

namespace Things.Models
{
    /// <summary>
    /// Catalogue of all items, looked up by uid.
    /// </summary>
    [CreateAssetMenu(fileName = "Items", menuName = "Survival/Items")]
    public class Items : ScriptableObject
    {
        [SerializeField] private List<Item> _list = new List<Item>();

        public List<Item> List => _list;

        /// <summary>
        /// The item with this uid, or null when the catalogue has none.
        /// </summary>
        public Item Get(string uid)
        {
            return _list.Find(x => x.Uid != null && x.Uid.Uid == uid);
        }

        public Item Get(ThingType type)
        {
            return type == null ? null : Get(type.Uid);
        }
    }
}
