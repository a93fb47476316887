namespace Survival.Windows
{
    /// <summary>
    /// The super box; TypeSuperbox is how it can be opened now.
    /// </summary>
    public class SuperboxManager
    {
        public enum TypeSuperbox
        {
            Free,
            Go,
            Chest,
            Dublon
        }
    }
}
