// Stand-in for Zenject's MonoInstaller and ScriptableObjectInstaller, written for this project from the calls in its code.
using UnityEngine;

namespace Zenject
{
    internal interface IInstaller
    {
        void InstallBindings();
    }

    /// <summary>
    /// An installer placed on a GameObject. Its context injects it (so [Inject] members may come
    /// from a parent context) and then calls InstallBindings.
    /// </summary>
    public abstract class MonoInstaller : MonoBehaviour, IInstaller
    {
        [Inject]
        private DiContainer _container;

        protected DiContainer Container
        {
            get { return _container; }
        }

        /// <summary>Overridden by each installer; the base installer binds nothing.</summary>
        public virtual void InstallBindings()
        {
        }
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller
        where TDerived : MonoInstaller<TDerived>
    {
    }

    /// <summary>An installer kept as an asset; used like MonoInstaller.</summary>
    public abstract class ScriptableObjectInstaller : ScriptableObject, IInstaller
    {
        [Inject]
        private DiContainer _container;

        protected DiContainer Container
        {
            get { return _container; }
        }

        /// <summary>Overridden by each installer; the base installer binds nothing.</summary>
        public virtual void InstallBindings()
        {
        }
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
