using System.Collections.Generic;
using UnityEngine;

namespace Things.Models
{
    /// <summary>
    /// The recipes the player crafts by hand on the raft, in the order the craft list shows them.
    /// </summary>
    [CreateAssetMenu(fileName = "Recipes", menuName = "Survival/Recipes")]
    public class Recipes : ScriptableObject
    {
        [SerializeField] private List<Recipe> _list = new List<Recipe>();

        public List<Recipe> List => _list;

        /// <summary>
        /// The recipe with this uid, or null when there is none.
        /// </summary>
        public Recipe Get(string uid)
        {
            return _list.Find(x => x.Uid == uid);
        }

        /// <summary>
        /// Joins the ingredients and results to the catalogue's items.
        /// </summary>
        public void Initialize(Items items)
        {
            foreach (var recipe in _list)
            {
                recipe.Result.Item = items.Get(recipe.Result.Thing);
                foreach (var ingredient in recipe.Ingredients)
                {
                    ingredient.Item = items.Get(ingredient.Thing);
                }
            }
        }
    }
}
