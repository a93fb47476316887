using Zenject;

namespace Survival.GlobalMap
{
    /// <summary>
    /// The player set off from one anchor (first) to another (second).
    /// </summary>
    public class StartSwim : Signal<int, int, StartSwim>
    {
    }
}
