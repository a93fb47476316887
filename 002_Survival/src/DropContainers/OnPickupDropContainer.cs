using Zenject;

namespace DropContainers
{
    /// <summary>
    /// The player picks up a container (an enemy corpse): it opens like a crate.
    /// </summary>
    public class OnPickupDropContainer : Signal<DropContainerComponent, OnPickupDropContainer> { }
}
