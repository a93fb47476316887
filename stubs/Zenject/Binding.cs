// Stand-in for Zenject's binding statements (Bind...To...From...As...When...NonLazy), written for this project from the calls in its code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    internal enum BindScope
    {
        Transient,
        Cached,
        Single
    }

    /// <summary>
    /// One binding statement: the contract types it answers, how the value is made (Provider, or a
    /// new Concrete built by the container when Provider is null), its scope and its condition.
    /// </summary>
    internal sealed class Binding
    {
        public readonly List<Type> Contracts;
        public Type Concrete;
        public object Id;
        public Func<InjectContext, object> Provider;
        public BindScope Scope = BindScope.Transient;
        public Func<InjectContext, bool> Condition;
        public bool NonLazy;
        private bool _hasInstance;
        private object _instance;

        public Binding(IEnumerable<Type> contracts, Type concrete)
        {
            Contracts = contracts.Distinct().ToList();
            Concrete = concrete;
        }

        public bool Matches(InjectContext context)
        {
            return Contracts.Contains(context.MemberType)
                && Equals(Id, context.Identifier)
                && (Condition == null || Condition(context));
        }

        /// <summary>
        /// Gives the value for this binding, made in its owner container. AsSingle on a binding
        /// that builds a new object shares one instance per concrete type in that container; the
        /// new object is cached before its members are injected, so field injection may loop back
        /// to it.
        /// </summary>
        public object GetInstance(DiContainer owner, InjectContext context)
        {
            if (_hasInstance)
            {
                return _instance;
            }
            if (Provider != null)
            {
                object value = Provider(context.CopyFor(owner));
                if (Scope != BindScope.Transient)
                {
                    Keep(value);
                }
                return value;
            }
            object shared;
            if (Scope == BindScope.Single && owner.Singletons.TryGetValue(Concrete, out shared))
            {
                Keep(shared);
                return shared;
            }
            return owner.InstantiateInternal(Concrete, null, created =>
            {
                if (Scope == BindScope.Single)
                {
                    owner.Singletons[Concrete] = created;
                }
                if (Scope != BindScope.Transient)
                {
                    Keep(created);
                }
            });
        }

        private void Keep(object value)
        {
            _instance = value;
            _hasInstance = true;
        }
    }

    /// <summary>Scope, Id, condition and NonLazy: the end of every binding statement.</summary>
    public class ScopeConditionBinder
    {
        internal readonly Binding Binding;

        internal ScopeConditionBinder(Binding binding)
        {
            Binding = binding;
        }

        public ScopeConditionBinder WithId(object id)
        {
            Binding.Id = id;
            return this;
        }

        public ScopeConditionBinder AsSingle()
        {
            Binding.Scope = BindScope.Single;
            return this;
        }

        public ScopeConditionBinder AsCached()
        {
            Binding.Scope = BindScope.Cached;
            return this;
        }

        public ScopeConditionBinder AsTransient()
        {
            Binding.Scope = BindScope.Transient;
            return this;
        }

        /// <summary>
        /// Offers the binding only to objects of type T (or derived). Where a conditional and an
        /// unconditional binding both match, the conditional one wins.
        /// </summary>
        public ScopeConditionBinder WhenInjectedInto<T>()
        {
            Binding.Condition = context => context.ObjectType != null && typeof(T).IsAssignableFrom(context.ObjectType);
            return this;
        }

        /// <summary>Resolves the binding when its container starts, before Initialize.</summary>
        public ScopeConditionBinder NonLazy()
        {
            Binding.NonLazy = true;
            return this;
        }
    }

    /// <summary>Where the value comes from; without a From call the container builds the concrete type.</summary>
    public class FromBinder<TContract> : ScopeConditionBinder
    {
        internal FromBinder(Binding binding)
            : base(binding)
        {
        }

        public ScopeConditionBinder FromInstance(TContract instance)
        {
            Binding.Provider = context => instance;
            return this;
        }

        public ScopeConditionBinder FromMethod(Func<InjectContext, TContract> method)
        {
            Binding.Provider = context => method(context);
            return this;
        }

        /// <summary>The factory is built once by the container (with its own injection) and asked to Create.</summary>
        public ScopeConditionBinder FromFactory<TFactory>()
            where TFactory : IFactory<TContract>
        {
            IFactory<TContract> factory = null;
            Binding.Provider = context =>
            {
                if (factory == null)
                {
                    factory = (IFactory<TContract>)context.Container.InstantiateInternal(typeof(TFactory), null, null);
                }
                return factory.Create();
            };
            return this;
        }

        /// <summary>The first component of the concrete type in the container's scene, inactive objects included.</summary>
        public ScopeConditionBinder FromComponentInHierarchy()
        {
            var binding = Binding;
            Binding.Provider = context =>
            {
                var found = context.Container.FindComponentInHierarchy(binding.Concrete);
                if (found == null)
                {
                    throw new ZenjectException("FromComponentInHierarchy found no "
                        + ModestTree.Util.MiscExtensions.PrettyName(binding.Concrete) + " while resolving " + context.Describe());
                }
                return found;
            };
            return this;
        }

        /// <summary>Instantiates the prefab through the container and takes the concrete component from the copy.</summary>
        public ScopeConditionBinder FromComponentInNewPrefab(UnityEngine.Object prefab)
        {
            var binding = Binding;
            Binding.Provider = context =>
            {
                var copy = context.Container.InstantiatePrefab(prefab);
                var component = copy.GetComponentsInChildren<Component>(true)
                    .FirstOrDefault(c => binding.Concrete.IsInstanceOfType(c));
                if (component == null)
                {
                    throw new ZenjectException("FromComponentInNewPrefab: prefab '" + copy.name + "' has no "
                        + ModestTree.Util.MiscExtensions.PrettyName(binding.Concrete));
                }
                return component;
            };
            return this;
        }
    }

    /// <summary>The start of Bind&lt;T&gt;(): Id and concrete type may still be chosen.</summary>
    public class ConcreteBinder<TContract> : FromBinder<TContract>
    {
        internal ConcreteBinder(Binding binding)
            : base(binding)
        {
        }

        public new ConcreteBinder<TContract> WithId(object id)
        {
            Binding.Id = id;
            return this;
        }

        public FromBinder<TConcrete> To<TConcrete>()
            where TConcrete : TContract
        {
            foreach (var contract in Binding.Contracts)
            {
                if (!contract.IsAssignableFrom(typeof(TConcrete)))
                {
                    throw new ZenjectException(typeof(TConcrete).Name + " is not a " + contract.Name);
                }
            }
            Binding.Concrete = typeof(TConcrete);
            return new FromBinder<TConcrete>(Binding);
        }

        public FromBinder<TContract> ToSelf()
        {
            return this;
        }
    }
}
