/*
 * A Zenject signal that hands one ConstructionInstance argument to its subscribers when fired.
 */
using Construct.Model;
using Zenject;
namespace Installers
{
    public class ConstructionDestroy : Signal<ConstructionInstance, ConstructionDestroy>
    {
        
    }
}
