// Stand-in for Zenject's DiContainer, written for this project from the calls in its code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ModestTree.Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject.Internal;

namespace Zenject
{
    /// <summary>
    /// Holds bindings and builds objects from them. A lookup that finds no binding here falls
    /// through to the parent container; an object from a parent's binding is built in the parent.
    /// </summary>
    public class DiContainer
    {
        [ThreadStatic]
        private static List<Type> _building;

        private readonly DiContainer _parent;
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<IInitializable> _initializables = new List<IInitializable>();
        private readonly List<ITickable> _tickables = new List<ITickable>();
        private readonly List<IDisposable> _disposables = new List<IDisposable>();
        private readonly List<ILateDisposable> _lateDisposables = new List<ILateDisposable>();
        private bool _started;
        private bool _disposed;

        internal readonly Dictionary<Type, object> Singletons = new Dictionary<Type, object>();

        /// <summary>The context that owns this container: its scene is searched and gets new prefab copies.</summary>
        internal Context Context;

        public DiContainer()
            : this(null)
        {
        }

        public DiContainer(DiContainer parent)
        {
            _parent = parent;
        }

        // ---- Binding ----

        public ConcreteBinder<TContract> Bind<TContract>()
        {
            return new ConcreteBinder<TContract>(AddBinding(new[] { typeof(TContract) }, typeof(TContract)));
        }

        public ConcreteBinder<object> Bind(Type type)
        {
            return new ConcreteBinder<object>(AddBinding(new[] { type }, type));
        }

        public FromBinder<T> BindInterfacesTo<T>()
        {
            return new FromBinder<T>(AddBinding(typeof(T).GetInterfaces(), typeof(T)));
        }

        public FromBinder<T> BindInterfacesAndSelfTo<T>()
        {
            return new FromBinder<T>(AddBinding(typeof(T).GetInterfaces().Concat(new[] { typeof(T) }), typeof(T)));
        }

        public ScopeConditionBinder BindInstance<T>(T instance)
        {
            return Bind<T>().FromInstance(instance);
        }

        /// <summary>A legacy signal: one instance per container, disposed (LateDispose) with it.</summary>
        public ScopeConditionBinder DeclareSignal<TSignal>()
        {
            var contracts = new List<Type> { typeof(TSignal) };
            if (typeof(ILateDisposable).IsAssignableFrom(typeof(TSignal)))
            {
                contracts.Add(typeof(ILateDisposable));
            }
            return new ScopeConditionBinder(AddBinding(contracts, typeof(TSignal))).AsSingle();
        }

        private Binding AddBinding(IEnumerable<Type> contracts, Type concrete)
        {
            var binding = new Binding(contracts, concrete);
            _bindings.Add(binding);
            return binding;
        }

        // ---- Resolving ----

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            return Resolve(new InjectContext(this, type));
        }

        internal object Resolve(InjectContext context)
        {
            if (context.MemberType == typeof(DiContainer) && context.Identifier == null)
            {
                return this;
            }
            for (var container = this; container != null; container = container._parent)
            {
                var matches = container.Matches(context, true);
                if (matches.Count == 1)
                {
                    return matches[0].GetInstance(container, context);
                }
                if (matches.Count > 1)
                {
                    throw new ZenjectException("Found " + matches.Count + " bindings, expected one, while resolving "
                        + context.Describe() + BuildChain());
                }
            }
            Type elementType = ElementType(context.MemberType);
            if (elementType != null)
            {
                return ResolveAll(context, elementType);
            }
            if (context.Optional)
            {
                return null;
            }
            throw new ZenjectException("Unable to resolve " + context.Describe() + BuildChain());
        }

        /// <summary>
        /// Bindings of this container that answer the context (taken from a copy, as a FromMethod
        /// callback may bind during a resolve). For a single value, matching conditional bindings
        /// hide the unconditional ones.
        /// </summary>
        private List<Binding> Matches(InjectContext context, bool preferConditional)
        {
            var matches = _bindings.ToArray().Where(b => b.Matches(context)).ToList();
            if (preferConditional && matches.Any(b => b.Condition != null))
            {
                matches.RemoveAll(b => b.Condition == null);
            }
            return matches;
        }

        /// <summary>List&lt;T&gt;, IList&lt;T&gt;, IEnumerable&lt;T&gt; or T[] with no binding of its own: every matching binding up the chain.</summary>
        private object ResolveAll(InjectContext context, Type elementType)
        {
            var elementContext = context.CopyFor(this);
            elementContext.MemberType = elementType;
            var values = new List<object>();
            for (var container = this; container != null; container = container._parent)
            {
                foreach (var binding in container.Matches(elementContext, false))
                {
                    values.Add(binding.GetInstance(container, elementContext));
                }
            }
            if (context.MemberType.IsArray)
            {
                var array = Array.CreateInstance(elementType, values.Count);
                for (int i = 0; i < values.Count; i++)
                {
                    array.SetValue(values[i], i);
                }
                return array;
            }
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (var value in values)
            {
                list.Add(value);
            }
            return list;
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            if (type.IsGenericType)
            {
                var definition = type.GetGenericTypeDefinition();
                if (definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(IEnumerable<>))
                {
                    return type.GetGenericArguments()[0];
                }
            }
            return null;
        }

        private static string BuildChain()
        {
            if (_building == null || _building.Count == 0)
            {
                return string.Empty;
            }
            return ". Building: " + string.Join(" -> ", _building.Select(t => t.PrettyName()));
        }

        // ---- Building and injecting ----

        public T Instantiate<T>(params object[] extraArgs)
        {
            return (T)InstantiateInternal(typeof(T), extraArgs, null);
        }

        /// <summary>
        /// Builds a plain object: constructor arguments (extra args first, by type), then [Inject]
        /// members. A type met again while it is still being built is a circular dependency.
        /// </summary>
        internal object InstantiateInternal(Type type, object[] extraArgs, Action<object> onCreated)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                throw new ZenjectException("Cannot build component " + type.PrettyName()
                    + " with new: bind it FromComponentInHierarchy, FromComponentInNewPrefab or FromInstance");
            }
            var info = InjectTypeInfo.Get(type);
            if (info.Constructor == null)
            {
                throw new ZenjectException("Cannot build " + type.PrettyName()
                    + ": it is abstract or an interface, and its binding gives no concrete type" + BuildChain());
            }
            if (_building == null)
            {
                _building = new List<Type>();
            }
            if (_building.Contains(type))
            {
                var cycle = _building.Skip(_building.IndexOf(type)).Concat(new[] { type });
                throw new ZenjectException("Circular dependency: " + string.Join(" -> ", cycle.Select(t => t.PrettyName())));
            }
            // Extra arguments that no constructor parameter or [Inject] member takes are dropped
            // without complaint in this stub, whereas Zenject throws when extra arguments are left
            // unused.
            var extras = extraArgs == null ? new List<object>() : extraArgs.ToList();
            _building.Add(type);
            try
            {
                object[] args = info.ConstructorParameters.Select(p => Value(p, type, extras)).ToArray();
                object instance = Invoke(() => info.Constructor.Invoke(args));
                if (onCreated != null)
                {
                    onCreated(instance);
                    if (_building.Count > 1)
                    {
                        // A kept instance built for another's constructor gets its members once the
                        // outermost object is built, so member injection may close a cycle.
                        _deferred.Add(() => InjectMembers(instance, extras));
                        return instance;
                    }
                }
                InjectMembers(instance, extras);
                return instance;
            }
            finally
            {
                _building.RemoveAt(_building.Count - 1);
                while (_building.Count == 0 && _deferred.Count > 0)
                {
                    var inject = _deferred[0];
                    _deferred.RemoveAt(0);
                    inject();
                }
            }
        }

        [ThreadStatic]
        private static List<Action> _deferredInjections;

        private static List<Action> _deferred
        {
            get { return _deferredInjections ?? (_deferredInjections = new List<Action>()); }
        }

        /// <summary>
        /// Stand-in only: the contracts bound in this container with no id and no condition, so
        /// that a test can resolve every one of them.
        /// </summary>
        public IEnumerable<Type> AllContracts
        {
            get { return _bindings.Where(b => b.Id == null && b.Condition == null).SelectMany(b => b.Contracts).Distinct(); }
        }

        /// <summary>Injects [Inject] fields, properties and methods of an existing object.</summary>
        public void Inject(object injectable)
        {
            InjectMembers(injectable, new List<object>());
        }

        private void InjectMembers(object instance, List<object> extras)
        {
            var type = instance.GetType();
            var info = InjectTypeInfo.Get(type);
            foreach (var member in info.Members)
            {
                object value = Value(member, type, extras);
                if (value != null || !member.Optional)
                {
                    member.Setter(instance, value);
                }
            }
            foreach (var method in info.Methods)
            {
                object[] args = method.Parameters.Select(p => Value(p, type, extras)).ToArray();
                Invoke(() => method.Method.Invoke(instance, args));
            }
        }

        private object Value(InjectSlot slot, Type objectType, List<object> extras)
        {
            int extra = extras.FindIndex(e => e != null && slot.Id == null && slot.Type.IsInstanceOfType(e));
            if (extra >= 0)
            {
                object value = extras[extra];
                extras.RemoveAt(extra);
                return value;
            }
            var context = new InjectContext(this, slot.Type)
            {
                Identifier = slot.Id,
                Optional = slot.Optional,
                ObjectType = objectType,
                MemberName = slot.Name
            };
            object resolved = Resolve(context);
            return resolved == null && slot.HasDefault ? slot.DefaultValue : resolved;
        }

        private static object Invoke(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Injects every MonoBehaviour of the object and its children, inactive ones included, children first.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in Behaviours(gameObject))
            {
                Inject(behaviour);
            }
        }

        internal static IEnumerable<MonoBehaviour> Behaviours(GameObject gameObject)
        {
            var transform = gameObject.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                foreach (var behaviour in Behaviours(transform.GetChild(i).gameObject))
                {
                    yield return behaviour;
                }
            }
            foreach (var behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                yield return behaviour;
            }
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab)
        {
            return InstantiatePrefab(prefab, null);
        }

        /// <summary>
        /// Copies the prefab while it is inactive (the asset's own state is restored), injects the
        /// copy, then activates it if the prefab was active, so its Awake sees injected members.
        /// With no parent, the copy goes under the ProjectContext or into the SceneContext's scene.
        /// </summary>
        public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parent)
        {
            var source = prefab as GameObject;
            if (source == null && prefab is Component component)
            {
                source = component.gameObject;
            }
            if (source == null)
            {
                throw new ZenjectException("InstantiatePrefab needs a GameObject or a component of one, got "
                    + (prefab == null ? "null" : prefab.GetType().PrettyName()));
            }
            if (parent == null && Context is ProjectContext)
            {
                parent = Context.transform;
            }
            bool wasActive = source.activeSelf;
            GameObject copy;
            source.SetActive(false);
            try
            {
                copy = parent != null ? UnityEngine.Object.Instantiate(source, parent, false) : UnityEngine.Object.Instantiate(source);
            }
            finally
            {
                source.SetActive(wasActive);
            }
            if (parent == null && Context != null && copy.scene != Context.gameObject.scene)
            {
                SceneManager.MoveGameObjectToScene(copy, Context.gameObject.scene);
            }
            InjectGameObject(copy);
            if (wasActive)
            {
                copy.SetActive(true);
            }
            return copy;
        }

        internal Component FindComponentInHierarchy(Type type)
        {
            if (Context == null)
            {
                return (Component)UnityEngine.Object.FindObjectOfType(type, true);
            }
            return Context.gameObject.scene.GetRootGameObjects()
                .SelectMany(root => root.GetComponentsInChildren<Component>(true))
                .FirstOrDefault(type.IsInstanceOfType);
        }

        // ---- Lifecycle, driven by the context's kernel ----

        /// <summary>
        /// Resolves the NonLazy bindings, then every unconditional binding whose contracts include
        /// IInitializable, ITickable, IDisposable or ILateDisposable, then calls Initialize once per
        /// instance in binding order.
        /// </summary>
        internal void Start()
        {
            if (_started)
            {
                return;
            }
            _started = true;
            foreach (var binding in _bindings.ToArray().Where(b => b.NonLazy))
            {
                binding.GetInstance(this, new InjectContext(this, binding.Contracts.FirstOrDefault() ?? binding.Concrete) { Identifier = binding.Id });
            }
            foreach (var binding in _bindings.ToArray().Where(b => b.Condition == null))
            {
                Collect(binding, _initializables);
                Collect(binding, _tickables);
                Collect(binding, _disposables);
                Collect(binding, _lateDisposables);
            }
            foreach (var initializable in _initializables.ToArray())
            {
                initializable.Initialize();
            }
        }

        private void Collect<T>(Binding binding, List<T> list)
        {
            if (!binding.Contracts.Contains(typeof(T)))
            {
                return;
            }
            var context = new InjectContext(this, typeof(T)) { Identifier = binding.Id };
            if (binding.GetInstance(this, context) is T item && !list.Any(x => ReferenceEquals(x, item)))
            {
                list.Add(item);
            }
        }

        internal void Tick()
        {
            if (_disposed)
            {
                return;
            }
            foreach (var tickable in _tickables.ToArray())
            {
                tickable.Tick();
            }
        }

        /// <summary>Dispose, then LateDispose, each in reverse order; a failure is logged and the rest still run.</summary>
        internal void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            for (int i = _disposables.Count - 1; i >= 0; i--)
            {
                var disposable = _disposables[i];
                Guard(() => disposable.Dispose());
            }
            for (int i = _lateDisposables.Count - 1; i >= 0; i--)
            {
                var lateDisposable = _lateDisposables[i];
                Guard(() => lateDisposable.LateDispose());
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
