// Stand-in for Unity's engine API (UnityEngine): Resources (assets the host registers by path) and JsonUtility (through Newtonsoft.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
#pragma warning disable SYSLIB0050

namespace UnityEngine {
    public static class Resources {
        static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();
        static string Norm(string p) => (p ?? "").Replace('\\', '/').Trim('/');

        public static void Register(string path, Object asset) => assets.Add((Norm(path), asset));
        internal static void Clear() => assets.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance) {
            var p = Norm(path);
            return assets.Where(a => a.path == p && a.asset && systemTypeInstance.IsInstanceOfType(a.asset)).Select(a => a.asset).FirstOrDefault();
        }
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance) {
            var p = Norm(path);
            return assets.Where(a => (p.Length == 0 || a.path == p || a.path.StartsWith(p + "/")) && a.asset && systemTypeInstance.IsInstanceOfType(a.asset)).Select(a => a.asset).ToArray();
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type) {
            // The request is completed before it is returned, so the asset is already there at the
            // call, while in Unity the load finishes on a later frame.
            var r = new ResourceRequest { loaded = Load(path, type) };
            r.Complete();
            return r;
        }
    }

    public static class JsonUtility {
        class UnityContract : DefaultContractResolver {
            /// <summary>
            /// Newtonsoft's own choice of members is kept, so public properties are written and
            /// read too, while Unity's JsonUtility handles only serializable fields.
            /// </summary>
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                if (NeverNull(p.PropertyType)) p.ValueProvider = new NeverNullValue(p.ValueProvider, p.PropertyType);
                return p;
            }
        }

        // Unity's serializer has no null for lists, arrays and serializable classes: it writes and reads them empty
        static bool NeverNull(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            || (t.IsClass && t != typeof(string) && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);

        class NeverNullValue : IValueProvider {
            readonly IValueProvider inner;
            readonly Type type;
            public NeverNullValue(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            object Empty() => type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type);
            // written as empty lists; a null serializable class is written null (no endless nesting) and read back empty
            public object GetValue(object target) => inner.GetValue(target) ?? (type.IsArray || type.IsGenericType ? Empty() : null);
            public void SetValue(object target, object value) => inner.SetValue(target, value ?? Empty());
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
            ContractResolver = new UnityContract(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
        };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);
    }
}
