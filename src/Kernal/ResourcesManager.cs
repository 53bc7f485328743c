using System.Collections.Generic;
using UnityEngine;

namespace Kernal
{
    /// <summary>
    /// Instantiates prefabs from Resources; with isCache the loaded prefab is kept for later calls.
    /// </summary>
    public class ResourcesManager
    {
        static ResourcesManager _Instance;
        Dictionary<string, GameObject> _Cache = new();

        public static ResourcesManager GetInstance()
        {
            return _Instance ??= new ResourcesManager();
        }

        public GameObject LoadAsset(string path, bool isCache, Transform parent = null)
        {
            return Object.Instantiate(LoadPrefab(path, isCache), parent);
        }

        public GameObject LoadAsset(string path, bool isCache, Vector3 pos, Quaternion rot = default, Transform parent = null)
        {
            // default(Quaternion) is all zeros, not a rotation: it stands for identity.
            GameObject go = Object.Instantiate(LoadPrefab(path, isCache), pos, rot.Equals(default(Quaternion)) ? Quaternion.identity : rot);
            go.transform.SetParent(parent);
            return go;
        }

        GameObject LoadPrefab(string path, bool isCache)
        {
            if (!_Cache.TryGetValue(path, out GameObject prefab))
            {
                prefab = Resources.Load<GameObject>(path);
                if (isCache)
                    _Cache[path] = prefab;
            }
            return prefab;
        }
    }
}
