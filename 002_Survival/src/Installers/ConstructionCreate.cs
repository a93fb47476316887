/*
 * A Zenject signal that hands one string argument to its subscribers when fired.
 */
using Zenject;
namespace Installers
{
    public class ConstructionCreate : Signal<string, ConstructionCreate>
    {
        
    }
}
