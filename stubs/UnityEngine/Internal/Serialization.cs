// Stand-in for the Unity engine's serialization rules (which fields are serialized) and Instantiate's copy of objects, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Internal
{
    internal static class Serialization
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> _jsonFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly HashSet<Type> _engineTypes = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform),
            typeof(RectTransform), typeof(GameObject), typeof(ScriptableObject)
        };

        public static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(t.GetGenericArguments()[0]);
            }
            return IsSerializableElement(t);
        }

        private static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            }
            if (t.IsArray || t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition)
            {
                return false;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                return false;
            }
            return t.IsSerializable || Attribute.IsDefined(t, typeof(SerializableAttribute), false);
        }

        private static bool IsSerializedField(FieldInfo f, bool lenient)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized || !IsSerializableType(f.FieldType))
            {
                return false;
            }
            return lenient || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        // The serialized fields of a type, base class fields first, as the engine stores them.
        public static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (!_fields.TryGetValue(type, out result))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                Stack<Type> chain = new Stack<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    chain.Push(t);
                }
                Assembly stubs = typeof(Object).Assembly;
                foreach (Type t in chain)
                {
                    // Stand-ins of other packages keep their state in plain fields and properties: copy all of it.
                    bool lenient = t.Assembly == stubs && typeof(Object).IsAssignableFrom(t) && !_engineTypes.Contains(t);
                    list.AddRange(t.GetFields(Flags).Where(f => IsSerializedField(f, lenient)));
                }
                result = list.ToArray();
                _fields[type] = result;
            }
            return result;
        }

        // JsonUtility's view: the same fields, no engine bookkeeping and no object references.
        public static FieldInfo[] JsonFields(Type type)
        {
            FieldInfo[] result;
            if (!_jsonFields.TryGetValue(type, out result))
            {
                // Fields that hold engine objects are dropped from the JSON view. Unity's
                // JsonUtility instead writes a reference to an engine object as an instanceID.
                result = Fields(type)
                    .Where(f => !_engineTypes.Contains(f.DeclaringType) && f.DeclaringType != typeof(Behaviour))
                    .Where(f => !typeof(Object).IsAssignableFrom(ElementType(f.FieldType)))
                    .ToArray();
                _jsonFields[type] = result;
            }
            return result;
        }

        public static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetElementType();
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return t;
        }

        public static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        public static void CopyFields(object source, object target, IDictionary<Object, Object> map, int depth)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth));
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        public static object CopyValue(object value, Type type, IDictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                Object mapped;
                return !ReferenceEquals(o, null) && map.TryGetValue(o, out mapped) ? mapped : value;
            }
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (type == typeof(string))
            {
                return value ?? string.Empty;
            }
            // Past ten nested levels the copy is cut off with null and nothing is logged. Unity
            // warns when its serialization depth limit of 10 is exceeded.
            if (depth > 10)
            {
                return null;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array source = (Array)value ?? Array.CreateInstance(element, 0);
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), element, map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                if (value != null)
                {
                    foreach (object item in (IList)value)
                    {
                        copy.Add(CopyValue(item, element, map, depth + 1));
                    }
                }
                return copy;
            }
            if (type.IsValueType)
            {
                object boxed = RuntimeHelpers.GetObjectValue(value ?? Activator.CreateInstance(type));
                foreach (FieldInfo f in Fields(type))
                {
                    if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum)
                    {
                        f.SetValue(boxed, CopyValue(f.GetValue(boxed), f.FieldType, map, depth + 1));
                    }
                }
                return boxed;
            }
            // The copy takes the runtime type of the value, so a derived instance in a field stays
            // derived. Unity's plain field serialization, without SerializeReference, rebuilds
            // such a field as its declared type.
            Type actual = value != null ? value.GetType() : type;
            object result = New(actual);
            if (value != null)
            {
                CopyFields(value, result, map, depth + 1);
            }
            return result;
        }
    }

    internal static class Cloner
    {
        public static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original._destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component component)
            {
                source = component.gameObject;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object copy = (Object)Serialization.New(original.GetType());
                map[original] = copy;
                Serialization.CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so)
                {
                    Engine.RegisterScriptableObject(so);
                }
                return copy;
            }
            Engine.BeginBatch();
            try
            {
                GameObject root = CloneTree(source, null, map);
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                if (parent != null)
                {
                    t._parent = parent;
                    parent._children.Add(t);
                }
                else
                {
                    Engine.AddRoot(root, Engine.SceneForNewObjects);
                }
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component)
                    {
                        Serialization.CopyFields(pair.Key, pair.Value, map, 0);
                    }
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation ?? Quaternion.identity;
                }
                else if (parent != null && worldSpace)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
                Engine.Reconcile(root);
                return map[original];
            }
            finally
            {
                Engine.EndBatch();
            }
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            Transform transform = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
            GameObject copy = new GameObject(source.name, transform);
            copy._activeSelf = source.activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.hideFlags = source.hideFlags;
            map[source] = copy;
            map[source.transform] = transform;
            foreach (Component c in source._components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = (Component)Serialization.New(c.GetType());
                copy.AttachComponent(cc);
                map[c] = cc;
            }
            if (parent != null)
            {
                transform._parent = parent;
                parent._children.Add(transform);
            }
            foreach (Transform child in source.transform._children)
            {
                CloneTree(child.gameObject, transform, map);
            }
            return copy;
        }
    }
}
