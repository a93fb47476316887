/*
 * A Zenject signal with no arguments, so firing it only notifies its subscribers.
 */
using Zenject;
namespace Installers
{
    public class DestroyDropContainer : Signal<DestroyDropContainer>
    {
        
    }
}
