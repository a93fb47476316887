namespace Survival.Islands.ResOnIsland.Model
{
    /// <summary>
    /// Kind of gatherable resource on an island; each name is also its prefab's file name.
    /// </summary>
    public enum ResType
    {
        Bauxite,
        Copper,
        Iron,
        Plumbum,
        Oil,
        Sulfur,
        Water,
        Stone,
        Tree,
        Fern,
        Reed
    }
}
