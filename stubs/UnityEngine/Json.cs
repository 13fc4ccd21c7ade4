// Stand-in for the Unity engine: JsonUtility by Unity's field rules, handing the work on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            FloatFormatHandling = FloatFormatHandling.DefaultValue,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
        };

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, Formatting.None, s_Settings);
        }
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            if (typeof(Object).IsAssignableFrom(typeof(T))) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            object target = Serialization.New(typeof(T));
            JsonConvert.PopulateObject(json, target, s_Settings);
            return (T)target;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }

        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                c.DefaultCreator = () => Serialization.New(objectType);
                c.DefaultCreatorNonPublic = false;
                c.OverrideCreator = null;
                c.CreatorParameters.Clear();
                return c;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                // Unity structs and [Serializable] types are written as objects of their fields, never as strings or dictionaries.
                if (!objectType.IsPrimitive && !objectType.IsEnum && objectType != typeof(string) && Serialization.ElementType(objectType) == null
                    && (objectType.IsDefined(typeof(SerializableAttribute), false) && !objectType.IsArray))
                    return CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var props = new List<JsonProperty>();
                foreach (FieldInfo f in Serialization.Fields(type))
                {
                    // Fields holding engine objects, or arrays and lists of them, are skipped in
                    // both directions here, while Unity's JsonUtility writes such a reference as
                    // its instance ID.
                    if (Serialization.IsEngineObject(f.FieldType)) continue;
                    Type e = Serialization.ElementType(f.FieldType);
                    if (e != null && Serialization.IsEngineObject(e)) continue;
                    JsonProperty p = CreateProperty(f, memberSerialization);
                    p.PropertyName = f.Name;
                    p.Readable = true;
                    p.Writable = true;
                    p.Ignored = false;
                    p.ValueProvider = new DefaultingValueProvider(f, type);
                    props.Add(p);
                }
                return props;
            }
        }

        // Unity writes no nulls: a null string is "", a null array or list is empty, a null [Serializable] object has its defaults.
        private sealed class DefaultingValueProvider : IValueProvider
        {
            private readonly FieldInfo m_Field;
            private readonly Type m_Owner;
            public DefaultingValueProvider(FieldInfo field, Type owner) { m_Field = field; m_Owner = owner; }
            public void SetValue(object target, object value) { m_Field.SetValue(target, value); }
            public object GetValue(object target)
            {
                object v = m_Field.GetValue(target);
                if (v != null) return v;
                Type t = m_Field.FieldType;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                if (Serialization.ElementType(t) != null) return Activator.CreateInstance(t);
                if (t != m_Owner) return Serialization.New(t);
                return null;
            }
        }
    }
}
