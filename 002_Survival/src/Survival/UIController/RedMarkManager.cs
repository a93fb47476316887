using Construct.Controllers;
using Things.Models;

namespace Survival.UIController
{
    /// <summary>
    /// Marks of the craft list. A recipe is single when its result is a station (a construction
    /// with upgrade levels standing in a section's centre; floors and walls are built again and
    /// again), which is built once and then upgraded; built when that construction stands on the raft.
    /// </summary>
    public class RedMarkManager
    {
        private readonly Builder _builder;

        public RedMarkManager(Builder builder)
        {
            _builder = builder;
        }

        public bool IsSingle(Recipe recipe)
        {
            var construction = _builder.GetElement(recipe.Result.Thing.Uid);
            return construction != null && construction.Upgrades != null && construction.MaxLevel > 0
                   && construction.SectionType == Construct.Model.SectionType.Center;
        }

        public bool IsBuilded(Recipe recipe)
        {
            return _builder.IsItemAlreadyBuilded(recipe.Result.Thing.Uid);
        }
    }
}
