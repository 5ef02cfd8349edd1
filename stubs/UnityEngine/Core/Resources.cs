// Stand-in for UnityEngine.Resources (Unity engine asset loading). It reads the data files that ship with the
// game under Assets/Resources, copied beside the program:
//   <path>.prefab.json  a prefab: {"name", "active", "tag", "layer", "components": [{"type", "fields"}], "children": [...]}
//   <path>.asset.json   a ScriptableObject: {"type", "fields"}
//   <path>.txt / .json / .bytes  a TextAsset
// A ScriptableObject held in a field is written inline as an object, or as a string naming another asset.
// A field that holds a GameObject or a Component (or an array or list of them) is written as a path inside the
// prefab ("" is its root, "Hook/Open" a child), or as "Resources:<path>" for another asset.
// A UnityEvent field (a Button's m_OnClick) holds the calls wired in the editor:
//   {"m_PersistentCalls": [{"m_Target": <path>, "m_TargetAssemblyTypeName": <component type>, "m_MethodName": <name>,
//                           "m_Argument": <at most one string, int, float or bool>}]}
// Art, sounds and other assets that the game does not ship as data are missing: Load gives null, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = LoadAsset(path);
            if (asset == null) return null;
            if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            if (asset is GameObject && typeof(GameObject) == systemTypeInstance) return asset;
            return null;
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var rq = new ResourceRequest();
            rq.Begin(() => rq.m_Asset = Load(path, type));
            return rq;
        }
        /// <summary>
        /// This always gives an empty array, unlike Unity, which returns every asset of type T
        /// under the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        /// <summary>
        /// This does nothing. In Unity it unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Begin(null);
            return op;
        }

        static Object LoadAsset(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (s_Cache.TryGetValue(path, out Object cached) && cached) return cached;
            string basePath = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            Object asset = null;
            if (File.Exists(basePath + ".prefab.json")) asset = BuildPrefab(JObject.Parse(File.ReadAllText(basePath + ".prefab.json")));
            else if (File.Exists(basePath + ".asset.json")) asset = BuildAsset(JObject.Parse(File.ReadAllText(basePath + ".asset.json")));
            else
            {
                // Unity also reads TextAssets with further extensions, such as .html, .htm, .yaml
                // and .fnt; files with those extensions are not found here.
                foreach (string ext in new[] { ".txt", ".json", ".bytes", ".csv", ".xml" })
                    if (File.Exists(basePath + ext)) { asset = new TextAsset(File.ReadAllBytes(basePath + ext)); break; }
            }
            if (asset != null)
            {
                if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(path);
                s_Cache[path] = asset;
            }
            return asset;
        }

        internal static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = asm.GetType(name, false);
                if (t != null) return t;
            }
            throw new TypeLoadException("Resources: no type named " + name);
        }

        static ScriptableObject BuildAsset(JObject data)
        {
            var so = ScriptableObject.CreateInstance(FindType((string)data["type"]));
            so.name = (string)data["name"] ?? "";
            if (data["fields"] is JObject fields)
                JsonSerializer.Create(JsonUtility.Settings(true)).Populate(fields.CreateReader(), so);
            return so;
        }

        sealed class Link { public object Target; public System.Reflection.FieldInfo Field; public JToken Value; }

        static GameObject BuildPrefab(JObject data)
        {
            var links = new List<Link>();
            GameObject root = BuildPrefab(data, null, links);
            foreach (Link l in links)
            {
                if (l.Value is JObject call)
                    ((Events.UnityEventBase)l.Field.GetValue(l.Target)).AddPersistentCall(
                        (Object)ResolveOne(root, (string)call["m_Target"], FindType((string)call["m_TargetAssemblyTypeName"])),
                        (string)call["m_MethodName"], (call["m_Argument"] as JValue)?.Value);
                else l.Field.SetValue(l.Target, Resolve(root, l.Value, l.Field.FieldType));
            }
            return root;
        }

        static GameObject BuildPrefab(JObject data, Transform parent, List<Link> links)
        {
            var go = new GameObject((string)data["name"] ?? "Prefab", true);
            go.MoveToScene(SceneManager.PrefabScene);
            go.SetActiveSilently((bool?)data["active"] ?? true);
            if (data["tag"] != null) go.tag = (string)data["tag"];
            if (data["layer"] != null) go.layer = (int)data["layer"];
            if (parent != null) go.transform.SetParent(parent, false, false);
            if (data["position"] is JArray p) go.transform.localPosition = new Vector3((float)p[0], (float)p[1], (float)p[2]);
            var serializer = JsonSerializer.Create(JsonUtility.Settings(true));
            foreach (JObject c in (data["components"] as JArray ?? new JArray()).Cast<JObject>())
            {
                Type type = FindType((string)c["type"]);
                Component comp = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : (Component)Activator.CreateInstance(type, true);
                if (comp != go.transform)
                {
                    Serialization.FillDefaults(comp);
                    go.AttachComponent(comp);
                }
                if (!(c["fields"] is JObject fields)) continue;
                foreach (var f in Serialization.Fields(type))
                {
                    if (fields[f.Name] is JObject ev && ev["m_PersistentCalls"] is JArray calls && typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                    {
                        foreach (JToken call in calls) links.Add(new Link { Target = comp, Field = f, Value = call });
                        ev.Remove("m_PersistentCalls");
                    }
                    if (fields[f.Name] == null || !IsReference(f.FieldType)) continue;
                    links.Add(new Link { Target = comp, Field = f, Value = fields[f.Name] });
                    fields.Remove(f.Name);
                }
                serializer.Populate(fields.CreateReader(), comp);
            }
            foreach (JObject child in (data["children"] as JArray ?? new JArray()).Cast<JObject>()) BuildPrefab(child, go.transform, links);
            return go;
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return t;
        }
        static bool IsReference(Type t)
        {
            Type e = ElementType(t);
            return typeof(GameObject) == e || typeof(Component).IsAssignableFrom(e);
        }

        static object Resolve(GameObject root, JToken value, Type type)
        {
            Type e = ElementType(type);
            if (e == type) return ResolveOne(root, (string)value, type);
            var items = ((JArray)value).Select(v => ResolveOne(root, (string)v, e)).ToList();
            if (type.IsArray)
            {
                Array a = Array.CreateInstance(e, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            var list = (System.Collections.IList)Activator.CreateInstance(type);
            foreach (object o in items) list.Add(o);
            return list;
        }

        static object ResolveOne(GameObject root, string path, Type type)
        {
            if (path == null) return null;
            if (path.StartsWith("Resources:")) return Load(path.Substring("Resources:".Length), type);
            Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null) throw new InvalidOperationException("Resources: no object '" + path + "' in prefab " + root.name);
            return type == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(type);
        }
    }
}
