// Stand-in for the Unity engine's JsonUtility, through Newtonsoft.Json with Unity's field rules (public and [SerializeField] fields, no properties, enums as numbers), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private sealed class FieldsOnlyResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                if (objectType.IsPrimitive || objectType.IsEnum || objectType == typeof(string) || objectType.IsArray
                    || (objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(List<>))
                    || Nullable.GetUnderlyingType(objectType) != null
                    || objectType == typeof(object) || objectType == typeof(decimal))
                {
                    return base.CreateContract(objectType);
                }
                return CreateObjectContract(objectType);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsAbstract && !objectType.IsInterface)
                {
                    contract.DefaultCreator = () => Internal.Serialization.New(objectType);
                    contract.DefaultCreatorNonPublic = false;
                    contract.OverrideCreator = null;
                }
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                Dictionary<string, MemberInfo> byName = new Dictionary<string, MemberInfo>();
                foreach (FieldInfo f in Internal.Serialization.JsonFields(objectType))
                {
                    byName[f.Name] = f;
                }
                return byName.Values.ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                FieldInfo field = (FieldInfo)member;
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.PropertyName = field.Name;
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                p.ValueProvider = new FieldValueProvider(field);
                return p;
            }
        }

        // Unity writes what it would hold after a load: "" for a null string, [] for a null list or array,
        // an object of defaults for a null serializable class.
        private sealed class FieldValueProvider : IValueProvider
        {
            private readonly FieldInfo _field;

            public FieldValueProvider(FieldInfo field) => _field = field;

            public void SetValue(object target, object value)
            {
                if (value == null && _field.FieldType.IsValueType)
                {
                    return;
                }
                _field.SetValue(target, value);
            }

            public object GetValue(object target)
            {
                object value = _field.GetValue(target);
                if (value != null)
                {
                    return value;
                }
                Type t = _field.FieldType;
                if (t == typeof(string))
                {
                    return string.Empty;
                }
                if (t.IsArray)
                {
                    return Array.CreateInstance(t.GetElementType(), 0);
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return Activator.CreateInstance(t);
                }
                if (t.IsClass && t != _field.DeclaringType && !typeof(Object).IsAssignableFrom(t))
                {
                    return Internal.Serialization.New(t);
                }
                return null;
            }
        }

        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnlyResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            FloatParseHandling = FloatParseHandling.Double
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            Type t = obj.GetType();
            if (t.IsPrimitive || t == typeof(string) || t.IsArray || obj is IList)
            {
                return "{}";
            }
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, _settings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            try
            {
                object result = JsonConvert.DeserializeObject(json, type, _settings);
                return result ?? Internal.Serialization.New(type);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            try
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, _settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }
}
