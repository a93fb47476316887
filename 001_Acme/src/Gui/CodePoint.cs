/*
 * When Zenject injects an instance, it fires the signal that WindowsController returns for window
 * type T.
 */
using Zenject;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;

namespace Acme.Gui
{
    public class CodePoint<T> where T : IWindowManager
    {
        [Inject]
        private void Enter(WindowsController windowManager)
        {
            windowManager.Window<T>().Fire();
        }
    }
}
