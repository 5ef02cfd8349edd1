// Stand-in for UnityEngine.JsonUtility (Unity engine JSON) over Newtonsoft.Json, with Unity's field rules:
// public and [SerializeField] fields of serializable types; no properties, no dictionaries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        internal sealed class UnityFieldResolver : DefaultContractResolver
        {
            internal static readonly UnityFieldResolver Instance = new UnityFieldResolver();
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                // Fields that hold engine objects other than ScriptableObject are dropped here,
                // and ScriptableObject fields are written as their contents. Unity writes both
                // kinds of reference as an instance id instead.
                return Serialization.Fields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType) || typeof(ScriptableObject).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract) c.DefaultCreator = () => Activator.CreateInstance(objectType, true);
                return c;
            }
        }

        // Reads a ScriptableObject held in a field as a new instance filled from the JSON object.
        internal sealed class ScriptableObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(ScriptableObject).IsAssignableFrom(objectType); }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType == JsonToken.String) return Resources.Load((string)reader.Value, objectType);
                var so = ScriptableObject.CreateInstance(objectType);
                serializer.Populate(reader, so);
                return so;
            }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
        }

        internal static JsonSerializerSettings Settings(bool withAssets)
        {
            var s = new JsonSerializerSettings
            {
                ContractResolver = UnityFieldResolver.Instance,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                NullValueHandling = NullValueHandling.Include,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                FloatFormatHandling = FloatFormatHandling.DefaultValue,
            };
            if (withAssets) s.Converters.Add(new ScriptableObjectConverter());
            return s;
        }

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings(false));
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return JsonConvert.DeserializeObject(json, type, Settings(false));
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, Settings(false));
        }
    }
}
