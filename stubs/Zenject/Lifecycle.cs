// Stand-in for Zenject's lifecycle interfaces, factory interface and kernel, written for this project from the calls in its code.
using UnityEngine;

namespace Zenject
{
    /// <summary>Called once when the container starts, after NonLazy bindings are built.</summary>
    public interface IInitializable
    {
        void Initialize();
    }

    /// <summary>Called every frame (the kernel's Update) while the context lives.</summary>
    public interface ITickable
    {
        void Tick();
    }

    /// <summary>Called when the context is destroyed, after every IDisposable.Dispose.</summary>
    public interface ILateDisposable
    {
        void LateDispose();
    }

    public interface IFactory<TValue>
    {
        TValue Create();
    }

    /// <summary>
    /// Added to a context's GameObject once its container has started: ticks the container's
    /// ITickables each frame and disposes the container when the context is destroyed.
    /// </summary>
    public class MonoKernel : MonoBehaviour
    {
        private DiContainer _container;

        internal void Run(DiContainer container)
        {
            _container = container;
        }

        private void Update()
        {
            if (_container != null)
            {
                _container.Tick();
            }
        }

        private void OnDestroy()
        {
            if (_container != null)
            {
                _container.Dispose();
            }
        }
    }
}
