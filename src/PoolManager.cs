using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of inactive instances, one per prefab. Spawn reuses a pooled instance and makes a new one
/// only when that prefab's pool is empty; Despawn deactivates an instance and pools it again.
/// </summary>
public static class PoolManager
{
    private static readonly Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> prefabOfInstance = new Dictionary<GameObject, GameObject>();

    private static Stack<GameObject> GetPool(GameObject prefab)
    {
        if (!pools.TryGetValue(prefab, out Stack<GameObject> pool))
        {
            pool = new Stack<GameObject>();
            pools[prefab] = pool;
        }

        return pool;
    }

    private static GameObject MakeInstance(GameObject prefab, Transform parent)
    {
        GameObject go = Object.Instantiate(prefab, parent.position, parent.rotation);
        go.transform.SetParent(parent);
        prefabOfInstance[go] = prefab;
        return go;
    }

    public static void Preload(GameObject prefab, Transform parent, int count)
    {
        Stack<GameObject> pool = GetPool(prefab);
        for (int i = 0; i < count; i++)
        {
            GameObject go = MakeInstance(prefab, parent);
            go.SetActive(false);
            pool.Push(go);
        }
    }

    /// <summary>
    /// Places an instance under parent at the given local position and rotation and activates it.
    /// </summary>
    public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 localPosition, Quaternion localRotation)
    {
        Stack<GameObject> pool = GetPool(prefab);
        GameObject go = null;
        // Instances destroyed with an unloaded scene compare equal to null and are dropped.
        while (go == null && pool.Count > 0)
        {
            go = pool.Pop();
        }

        if (go == null)
        {
            go = MakeInstance(prefab, parent);
        }

        Transform t = go.transform;
        t.SetParent(parent);
        t.localPosition = localPosition;
        t.localRotation = localRotation;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// An instance that is already inactive is in its pool, so despawning it again does nothing.
    /// </summary>
    public static void Despawn(GameObject go)
    {
        if (!go.activeSelf)
        {
            return;
        }

        go.SetActive(false);
        if (prefabOfInstance.TryGetValue(go, out GameObject prefab))
        {
            GetPool(prefab).Push(go);
        }
    }
}
