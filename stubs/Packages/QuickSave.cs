// Stand-in for QuickSave: each save root is a real JSON file (Newtonsoft.Json) under
// <Application.persistentDataPath>/QuickSave, keys mapping to serialized values.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CI.QuickSave
{
    public class QuickSaveReader
    {
        readonly JObject _data;
        QuickSaveReader(JObject data) { _data = data; }
        public static QuickSaveReader Create(string root) => new QuickSaveReader(Core.Storage.FileAccess.Load(root));
        /// <summary>
        /// A missing key throws ArgumentException here, where QuickSave throws its own
        /// QuickSaveException.
        /// </summary>
        public T Read<T>(string key) => _data.TryGetValue(key, out var v) ? v.ToObject<T>() : throw new ArgumentException("Key " + key + " does not exist");
        public QuickSaveReader Read<T>(string key, Action<T> result)
        {
            if (_data.TryGetValue(key, out var v)) result(v.ToObject<T>());
            return this;
        }
    }

    public class QuickSaveWriter
    {
        readonly string _root;
        readonly JObject _data;
        QuickSaveWriter(string root) { _root = root; _data = Core.Storage.FileAccess.Load(root); }
        public static QuickSaveWriter Create(string root) => new QuickSaveWriter(root);
        public QuickSaveWriter Write<T>(string key, T value)
        {
            _data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            return this;
        }
        public void Commit()
        {
            Directory.CreateDirectory(Core.Storage.FileAccess.Folder);
            File.WriteAllText(Core.Storage.FileAccess.PathOf(_root, false), _data.ToString(Formatting.Indented));
        }
    }
}

namespace CI.QuickSave.Core.Storage
{
    public static class FileAccess
    {
        internal static string Folder => Path.Combine(Application.persistentDataPath, "QuickSave");
        internal static string PathOf(string filename, bool includesExtension) => Path.Combine(Folder, includesExtension ? filename : filename + ".json");
        internal static JObject Load(string root)
        {
            var p = PathOf(root, false);
            return File.Exists(p) ? JObject.Parse(File.ReadAllText(p)) : new JObject();
        }
        public static bool Exists(string filename, bool includesExtension) => File.Exists(PathOf(filename, includesExtension));
        public static void Delete(string filename, bool includesExtension) => File.Delete(PathOf(filename, includesExtension));
    }
}
