/*
 * A Zenject signal that passes a single int argument to its subscribers.
 */
using Zenject;
namespace Installers
{
    public class EndGameTimer : Signal<int, EndGameTimer>
    {
        
    }
}
