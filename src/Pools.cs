/*
 * Hands out and takes back instances of its prefabs, all kept as children. BirthGameObject reuses
 * an inactive instance with the requested name or instantiates a new one. RecoverGameObject
 * deactivates an object and adopts it if it was not born here.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pool registered under its GameObject name. Objects are named and found by their prefab's name and
/// parked inactive under the pool when recovered.
/// </summary>
public class Pools : MonoBehaviour
{
    public List<GameObject> Prefabs = new();

    List<PoolTimeObject> _Objects = new();

    void Awake()
    {
        PoolManager.Add(this);
    }

    public GameObject BirthGameObject(string name, Vector3 pos, Quaternion rot)
    {
        // Objects destroyed with a former parent are dropped.
        _Objects.RemoveAll(p => !p.instance);
        // Only an inactive instance is reused, so an active one is never handed out twice.
        PoolTimeObject pto = _Objects.Find(p => !p.instance.activeSelf && p.instance.name == name);
        if (pto == null)
        {
            // A name with no matching prefab gives Instantiate null, which throws.
            _Objects.Add(pto = new PoolTimeObject { instance = Instantiate(Prefabs.Find(p => p.name == name), pos, rot) });
            pto.instance.transform.SetParent(transform);
            // Renaming drops the "(Clone)" suffix, so later lookups by name match.
            pto.instance.name = name;
        }
        else
        {
            pto.instance.transform.position = pos;
            pto.instance.transform.rotation = rot;
        }
        pto.instance.SetActive(true);
        return pto.instance;
    }

    public GameObject BirthRandomObject(Vector3 pos, Quaternion rot)
    {
        // The int overload of Random.Range excludes its upper bound, so every index can be drawn.
        return BirthGameObject(Prefabs[Random.Range(0, Prefabs.Count)].name, pos, rot);
    }

    public void RecoverGameObject(GameObject go)
    {
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        PoolTimeObject pto = _Objects.Find(p => p.instance == go);
        if (pto == null)
            _Objects.Add(pto = new PoolTimeObject { instance = go });
        pto.time = Time.time;
    }

    public void RecoverAll()
    {
        for (int i = 0; i < _Objects.Count; i++)
        {
            if (_Objects[i].instance && _Objects[i].instance.activeSelf)
                RecoverGameObject(_Objects[i].instance);
        }
    }

    public void DestroyUnused()
    {
        foreach (PoolTimeObject p in _Objects)
        {
            if (p.instance && !p.instance.activeSelf)
                Destroy(p.instance);
        }
        _Objects.RemoveAll(p => !p.instance || !p.instance.activeSelf);
    }
}
