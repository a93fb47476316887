// Stand-in for Zenject (attribute, exception and injection context), written for this project from the calls in its code.
using System;

namespace Zenject
{
    /// <summary>
    /// Marks a constructor, field, property, method or parameter for injection. Id picks a binding
    /// made WithId; Optional leaves the member untouched when nothing is bound.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field
        | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }

        public bool Optional { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message)
            : base(message)
        {
        }

        public ZenjectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// What is being resolved and for whom. Container is the container that holds the binding in
    /// use, so a FromMethod callback binds and resolves where its installer bound.
    /// </summary>
    public class InjectContext
    {
        public InjectContext(DiContainer container, Type memberType)
        {
            Container = container;
            MemberType = memberType;
        }

        public DiContainer Container { get; internal set; }

        public Type MemberType { get; internal set; }

        public object Identifier { get; internal set; }

        /// <summary>The type whose member is being injected; null for a direct Resolve.</summary>
        public Type ObjectType { get; internal set; }

        public string MemberName { get; internal set; }

        public bool Optional { get; internal set; }

        internal InjectContext CopyFor(DiContainer container)
        {
            var copy = (InjectContext)MemberwiseClone();
            copy.Container = container;
            return copy;
        }

        internal string Describe()
        {
            string what = ModestTree.Util.MiscExtensions.PrettyName(MemberType)
                + (Identifier != null ? " with Id '" + Identifier + "'" : string.Empty);
            if (ObjectType == null)
            {
                return what + " (direct Resolve)";
            }
            return what + " for " + (MemberName ?? "?") + " of " + ModestTree.Util.MiscExtensions.PrettyName(ObjectType);
        }
    }
}
