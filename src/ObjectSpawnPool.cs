using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of prefab instances by name. Spawn reuses an inactive instance or makes a new one under
/// this transform and activates it; Despawn deactivates it and keeps it for the next Spawn.
/// </summary>
public class ObjectSpawnPool : MonoBehaviour
{
    /// <summary>
    /// Prefabs set in the inspector, spawned by their object name.
    /// </summary>
    public GameObject[] PrefabList = new GameObject[0];

    private Dictionary<string, Object> _prefabDic = new Dictionary<string, Object>();
    private Dictionary<string, List<GameObject>> _freeDic = new Dictionary<string, List<GameObject>>();
    private Dictionary<GameObject, string> _spawnDic = new Dictionary<GameObject, string>();

    /// <summary>
    /// Instances spawned and not yet despawned.
    /// </summary>
    public int SpawnCount
    {
        get { return _spawnDic.Count; }
    }

    public void AddObject(string name, Object prefab)
    {
        _prefabDic[name] = prefab;
    }

    public GameObject Spawn(string name)
    {
        GameObject obj = null;
        List<GameObject> freeList;
        if (_freeDic.TryGetValue(name, out freeList))
        {
            // Instances destroyed with a parent elsewhere are dropped.
            freeList.RemoveAll(o => null == o);
            if (0 < freeList.Count)
            {
                obj = freeList[freeList.Count - 1];
                freeList.RemoveAt(freeList.Count - 1);
            }
        }

        if (null == obj)
        {
            Object prefab;
            if (false == _prefabDic.TryGetValue(name, out prefab))
            {
                prefab = System.Array.Find(PrefabList, p => null != p && p.name == name);
            }
            if (null == prefab)
            {
                Debug.LogError("ObjectSpawnPool - No Object:" + name);
                return null;
            }
            obj = Instantiate(prefab, transform) as GameObject;
        }

        _spawnDic[obj] = name;
        obj.SetActive(true);
        return obj;
    }

    public void Despawn(GameObject obj)
    {
        string name;
        // Objects this pool did not spawn, or already despawned, are left alone.
        if (null == obj || false == _spawnDic.TryGetValue(obj, out name))
        {
            return;
        }

        _spawnDic.Remove(obj);
        obj.SetActive(false);
        if (false == _freeDic.ContainsKey(name))
        {
            _freeDic.Add(name, new List<GameObject>());
        }
        _freeDic[name].Add(obj);
    }

    /// <summary>
    /// Despawns after delay seconds of scaled time.
    /// </summary>
    public void Despawn(GameObject obj, float delay)
    {
        StartCoroutine(DespawnCoroutine(obj, delay));
    }

    IEnumerator DespawnCoroutine(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        Despawn(obj);
    }

    /// <summary>
    /// Destroys every instance, spawned or free; the prefabs stay registered.
    /// </summary>
    public void DestroyAll()
    {
        foreach (var obj in _spawnDic.Keys)
        {
            if (null != obj)
            {
                Destroy(obj);
            }
        }
        foreach (var freeList in _freeDic.Values)
        {
            foreach (var obj in freeList)
            {
                if (null != obj)
                {
                    Destroy(obj);
                }
            }
        }
        _spawnDic.Clear();
        _freeDic.Clear();
    }
}
