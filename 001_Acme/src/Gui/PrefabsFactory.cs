/*
 * Resolves the window manager bound for a requested type from the Zenject container it was built
 * with, and returns it typed as IWindowManager.
 */
using Zenject;
using Acme.Gui.Interfaces;

namespace Acme.Gui
{
    public class PrefabsFactory
    {
        private readonly DiContainer _container;

        [Inject]
        public PrefabsFactory(DiContainer container)
        {
            _container = container;
        }

        public IWindowManager Get<T>() where T : IWindowManager
        {
            return _container.Resolve<T>();
        }
    }
}
