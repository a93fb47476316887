/*
 * Asset holding every construction definition, with lookups by uid and a step linking ingredients
 * to items.
 */
using System.Linq;
using Construct.Model;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Construct.Model
{
    [CreateAssetMenu(fileName = "Construcions", menuName = "Survival/Constructions")]
    public class Constructions : DownloadableScriptableObject
    {
        [SerializeField] private Construction[] _list;

        public Construction[] List => _list;

        /// <summary>
        /// Returns null for an unknown uid and throws InvalidOperationException if two entries
        /// share one.
        /// </summary>
        public Construction Find(string uid)
        {
            return _list.SingleOrDefault(x => x.Uid == uid);
        }

        public bool FindSafe(string uid, out Construction construction)
        {
            construction = _list.SingleOrDefault(x => x.Uid == uid);
            
            return construction != null;
        }
        
        /// <summary>
        /// Reorders the array by uid with the default string comparer.
        /// </summary>
        public void Sort()
        {
            _list = _list.OrderBy(x => x.Uid).ToArray();
        }

        /// <summary>
        /// Resolves each ingredient's Item from its Thing; run this before ingredient items are
        /// read.
        /// </summary>
        public void Initialize(Items items)
        {
            foreach (var construction in _list)
            {
                foreach (var upgrates in construction.Upgrades)
                {
                    foreach (var ingredient in upgrates.Ingredients)
                    {
                        ingredient.Item = items.Get(ingredient.Thing);
                    }
                }
            }
        }
        
    }
}
