// Stand-in for the third-party ObjectPool script: a real pool of inactive instances per prefab.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	// Pools are keyed by the prefab's GameObject, so one pool serves every component type on it.
	// Keys compare by reference, whatever equality the engine's Object defines.
	private static readonly Dictionary<GameObject, List<GameObject>> pools =
		new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
	// Every instance a pool made -> the prefab GameObject it came from.
	private static readonly Dictionary<GameObject, GameObject> spawned =
		new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

	public static void CreatePool<T>(T prefab) where T : Component
	{
		CreatePool(prefab, 0);
	}

	// Makes the pool (if new) and fills it with initialPoolSize inactive instances.
	public static void CreatePool<T>(T prefab, int initialPoolSize) where T : Component
	{
		if (prefab == null)
		{
			Debug.LogError("ObjectPool: CreatePool with a missing prefab");
			return;
		}
		List<GameObject> free = GetPool(prefab.gameObject);
		for (int i = 0; i < initialPoolSize; i++)
		{
			GameObject go = Make(prefab.gameObject, prefab.transform.position, prefab.transform.rotation);
			go.SetActive(false);
			free.Add(go);
		}
	}

	public static T Spawn<T>(T prefab, Vector3 position) where T : Component
	{
		if (prefab == null)
		{
			Debug.LogError("ObjectPool: Spawn with a missing prefab");
			return null;
		}
		return Spawn(prefab, position, prefab.transform.rotation);
	}

	// Reuses a recycled instance, or makes a new one, places it, activates it and returns its T.
	public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		if (prefab == null)
		{
			Debug.LogError("ObjectPool: Spawn with a missing prefab");
			return null;
		}
		List<GameObject> free = GetPool(prefab.gameObject);
		GameObject go = null;
		while (free.Count > 0 && go == null)
		{
			GameObject candidate = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
			// Destroyed or reactivated elsewhere: skip it.
			if (candidate != null && !candidate.activeSelf)
				go = candidate;
		}
		if (go == null)
			go = Make(prefab.gameObject, position, rotation);
		go.transform.position = position;
		go.transform.rotation = rotation;
		go.SetActive(true);
		return go.GetComponent<T>();
	}

	// Deactivates the instance and returns it to its prefab's pool; one not from a pool is destroyed.
	public static void Recycle<T>(T obj) where T : Component
	{
		if (obj == null)
			return;
		GameObject go = obj.gameObject;
		GameObject prefab;
		List<GameObject> free;
		if (!spawned.TryGetValue(go, out prefab) || prefab == null || !pools.TryGetValue(prefab, out free))
		{
			spawned.Remove(go);
			Object.Destroy(go);
			return;
		}
		go.SetActive(false);
		if (!free.Contains(go))
			free.Add(go);
	}

	private static List<GameObject> GetPool(GameObject prefab)
	{
		List<GameObject> free;
		if (pools.TryGetValue(prefab, out free))
			return free;
		Prune();
		free = new List<GameObject>();
		pools.Add(prefab, free);
		return free;
	}

	private static GameObject Make(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		spawned[go] = prefab;
		return go;
	}

	// Drops pools whose prefab was destroyed and forgets destroyed instances.
	private static void Prune()
	{
		List<GameObject> dead = new List<GameObject>();
		foreach (KeyValuePair<GameObject, List<GameObject>> pool in pools)
		{
			if (pool.Key == null)
				dead.Add(pool.Key);
			else
				pool.Value.RemoveAll(x => x == null);
		}
		foreach (GameObject key in dead)
			pools.Remove(key);
		dead.Clear();
		foreach (KeyValuePair<GameObject, GameObject> entry in spawned)
		{
			if (entry.Key == null || entry.Value == null)
				dead.Add(entry.Key);
		}
		foreach (GameObject key in dead)
			spawned.Remove(key);
	}
}

public static class ObjectPoolExtensions
{
	public static void CreatePool<T>(this T prefab) where T : Component
	{
		ObjectPool.CreatePool(prefab);
	}

	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		return ObjectPool.Spawn(prefab, position, rotation);
	}

	public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
	{
		return ObjectPool.Spawn(prefab, position);
	}

	public static void Recycle<T>(this T obj) where T : Component
	{
		ObjectPool.Recycle(obj);
	}
}
