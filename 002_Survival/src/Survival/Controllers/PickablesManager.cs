using Survival.Models;

namespace Survival.Controllers
{
    /// <summary>
    /// Finds the loot of a picked-up object: fixed loot from Pickables first, else the random
    /// loot of the ItemGenerator.
    /// </summary>
    public class PickablesManager
    {
        private readonly Pickables _pickables;
        private readonly ItemGenerator _generator;

        public PickablesManager(Pickables pickables, ItemGenerator generator)
        {
            _pickables = pickables;
            _generator = generator;
        }

        public IPickable Get(string uid)
        {
            return _pickables.Get(uid) ?? _generator.Get(uid);
        }
    }
}
