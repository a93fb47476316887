using UnityEngine;

namespace Survival
{
    /// <summary>
    /// Gives the prefab of a uid.
    /// </summary>
    public interface IPrefabProvider
    {
        GameObject Get(string uid);
    }
}
