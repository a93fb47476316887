namespace Survival.Map
{
    /// <summary>
    /// Marks the scene views of lobby locations.
    /// </summary>
    public interface ILocationView
    {
    }
}
