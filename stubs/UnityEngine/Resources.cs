// Stand-in for UnityEngine.Resources and prefab instantiation: assets are JSON files under
// Resources/ beside the running assembly. A GameObject prefab is built afresh on each Instantiate;
// a ScriptableObject gets its fields from the JSON; other asset types (Sprite, AudioClip) are blank
// placeholders named by their path (the art is missing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (_cache.TryGetValue((path, type), out var cached)) return cached;
            Object result;
            var file = Path.Combine(Root, path + ".json");
            if (type == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (!File.Exists(file)) return null;
                var json = JObject.Parse(File.ReadAllText(file));
                if (type == typeof(GameObject))
                    result = new GameObject((string)json["name"] ?? Path.GetFileName(path), true) { _prefab = json };
                else
                {
                    var so = ScriptableObject.CreateInstance(type);
                    so.name = Path.GetFileName(path);
                    _cache[(path, type)] = so;
                    Prefab.Fill(so, json, null);
                    return so;
                }
            }
            else
            {
                // Any other asset type gives a new blank object named by the path even when no
                // such asset exists, whereas Unity's Resources.Load returns null for a path with
                // no asset.
                result = (Object)Activator.CreateInstance(type, true);
                result.name = path;
            }
            return _cache[(path, type)] = result;
        }
    }

    /// <summary>Builds prefab trees from their JSON and sets fields from JSON values.</summary>
    internal static class Prefab
    {
        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        internal static T Instantiate<T>(T original, Transform parent, bool worldStays, Action<Transform> place) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            // Only objects that come from a prefab loaded through Resources can be copied here.
            // Unity's Instantiate can also copy any scene object or component.
            if (src?._prefab == null) throw new NotSupportedException("Instantiate needs a prefab loaded from Resources");
            GameObject go = null;
            Engine.Build(() =>
            {
                go = Build(src._prefab);
                if (parent != null) go.transform.SetParent(parent, worldStays);
                place?.Invoke(go.transform);
            });
            return original is GameObject ? (T)(Object)go : (T)(Object)go.GetComponent(original.GetType());
        }

        static GameObject Build(JObject json)
        {
            var made = new List<(Component, JObject)>();
            var root = Make(json, null, made);
            foreach (var (c, j) in made) Fill(c, j, root);
            return root;
        }

        static GameObject Make(JObject j, Transform parent, List<(Component, JObject)> made)
        {
            var go = new GameObject((string)j["name"] ?? "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (j["tag"] != null) go.tag = (string)j["tag"];
            var t = go.transform;
            if (j["position"] != null) t.localPosition = (Vector3)Convert(j["position"], typeof(Vector3), null);
            if (j["rotation"] != null) t.localEulerAngles = (Vector3)Convert(j["rotation"], typeof(Vector3), null);
            if (j["scale"] != null) t.localScale = (Vector3)Convert(j["scale"], typeof(Vector3), null);
            foreach (JObject cj in j["components"] ?? new JArray())
            {
                var type = FindType((string)cj["type"]);
                var c = go.GetComponent(type) is Transform tr ? tr : go.GetComponent(type) ?? go.AddComponent(type);
                made.Add((c, cj));
            }
            foreach (JObject ch in j["children"] ?? new JArray()) Make(ch, t, made);
            if (j["active"] != null && !(bool)j["active"]) go.SetActive(false);
            return go;
        }

        internal static Type FindType(string name)
        {
            if (_types.TryGetValue(name, out var t)) return t;
            // only the engine's and the project's own types, as in Unity (a test host loads others of the same name)
            t = AppDomain.CurrentDomain.GetAssemblies().Where(a => a == typeof(Prefab).Assembly || a.GetReferencedAssemblies().Any(r => r.FullName == typeof(Prefab).Assembly.FullName)).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                .Where(x => x.Name == name || x.FullName == name).OrderBy(x => x.Namespace == null ? 0 : 1).FirstOrDefault();
            return _types[name] = t ?? throw new ArgumentException("Unknown type " + name);
        }

        /// <summary>Sets each JSON property (but "type") on the member of that name, whatever its access.</summary>
        internal static void Fill(object target, JObject json, GameObject root, Func<Type, JToken, object> special = null)
        {
            foreach (var p in json.Properties())
            {
                if (p.Name == "type" || p.Name == "children") continue;
                var m = Member(target.GetType(), p.Name) ?? throw new ArgumentException(target.GetType().Name + " has no member " + p.Name);
                var ft = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
                var v = special?.Invoke(ft, p.Value) ?? Convert(p.Value, ft, root, special);
                if (m is FieldInfo fi) fi.SetValue(target, v); else ((PropertyInfo)m).SetValue(target, v);
            }
        }

        static MemberInfo Member(Type t, string name)
        {
            const BindingFlags all = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, all);
                if (f != null) return f;
                var p = t.GetProperty(name, all);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        internal static object Convert(JToken v, Type t, GameObject root, Func<Type, JToken, object> special = null)
        {
            if (v.Type == JTokenType.Null) return null;
            float F(int i) => (float)v[i];
            if (t == typeof(Vector3)) return new Vector3(F(0), F(1), v.Count() > 2 ? F(2) : 0);
            if (t == typeof(Vector2)) return new Vector2(F(0), F(1));
            if (t == typeof(Color)) return new Color(F(0), F(1), F(2), v.Count() > 3 ? F(3) : 1);
            if (t == typeof(Color32)) return (Color32)new Color(F(0), F(1), F(2), v.Count() > 3 ? F(3) : 1);
            if (t == typeof(Quaternion)) return Quaternion.Euler(F(0), F(1), F(2));
            if (t.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(t, (string)v) : Enum.ToObject(t, (int)v);
            if (typeof(Object).IsAssignableFrom(t) && v.Type == JTokenType.String) return Reference((string)v, t, root);
            if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(t);
                var et = t.GetGenericArguments()[0];
                foreach (var e in v) list.Add(special?.Invoke(et, e) ?? Convert(e, et, root, special));
                return list;
            }
            if (v is JObject o && !t.IsPrimitive && t != typeof(string))
            {
                var obj = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : Activator.CreateInstance(t, true);
                Fill(obj, o, root, special);
                return obj;
            }
            return v.ToObject(t);
        }

        static object Reference(string path, Type t, GameObject root)
        {
            if (path.StartsWith("@"))
            {
                bool comp = typeof(Component).IsAssignableFrom(t);
                var asset = Resources.Load(path.Substring(1), comp ? typeof(GameObject) : t);
                return comp ? (asset as GameObject)?.GetComponent(t) : asset;
            }
            var tr = path == "" ? root.transform : root.transform.Find(path) ?? throw new ArgumentException("No child " + path + " in " + root.name);
            return t == typeof(GameObject) ? tr.gameObject : (object)tr.gameObject.GetComponent(t);
        }
    }
}
