using Zenject;

namespace InteractableDescription.Signals
{
    /// <summary>
    /// Closes every open description pop-up.
    /// </summary>
    public class DescriptionHide : Signal<DescriptionHide> { }
}
