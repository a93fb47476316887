using System.Collections.Generic;

namespace Survival
{
    /// <summary>
    /// Loot that a picked-up object gives.
    /// </summary>
    public interface IPickable
    {
        string Uid { get; }
        bool Special { get; }
        IEnumerable<IItemEntry> GetEntries();
    }
}
