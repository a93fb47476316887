using InteractableDescription.Test;
using Zenject;

namespace InteractableDescription.Signals
{
    /// <summary>
    /// An object asks for its description pop-up.
    /// </summary>
    public class DescriptionClick : Signal<BaseObjectDescription, DescriptionClick> { }
}
