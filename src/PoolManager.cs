/*
 * Keeps a static registry of pools keyed by their Unity object name, plus helpers that tell every
 * registered pool to destroy unused objects or recover all of its objects. The registry is emptied
 * when this component is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static Dictionary<string, Pools> PoolsArray = new Dictionary<string, Pools>();
    public static void Add(Pools pool)
    {
        // A pool whose name is already registered is ignored, so the first registration wins.
        if (PoolsArray.ContainsKey(pool.name))
        {
            return;
        }
        PoolsArray.Add(pool.name, pool);
    }

    public static void DestroyAllInactive()
    {
        foreach (var ps in PoolsArray)
        {
            ps.Value.DestroyUnused();
        }
    }

    private void OnDestroy()
    {
        PoolsArray.Clear();
    }

    public static void RecoverAll()
    {
        foreach (var item in PoolsArray)
        {
            item.Value.RecoverAll();
        }
    }
}
public class PoolTimeObject
{
    public GameObject instance;
    public float time;
}
