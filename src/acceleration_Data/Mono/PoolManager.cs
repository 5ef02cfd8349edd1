using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pools, one per prefab. InitPool(prefab, count, maxCount) makes count inactive copies up front; a pool never
/// holds more than maxCount copies in all (0 = no limit), so GetPoolObject returns null when all of them are in use.
/// RepoolObject deactivates a copy, gives it back to its pool and nulls the caller's reference; with a null prefab the
/// pool is the one the object came from, and an object that came from no pool is left to the caller (not nulled).
/// </summary>
public static class PoolManager
{
	private class Pool
	{
		public Component m_Prefab;
		public int m_MaxCount;
		public Dictionary<GameObject, Component> m_Instances = new Dictionary<GameObject, Component>();
		public List<GameObject> m_Free = new List<GameObject>();

		public bool IsFull
		{
			get { return m_MaxCount > 0 && m_Instances.Count >= m_MaxCount; }
		}

		// Copies destroyed with their scene or parent leave the pool
		public void RemoveDestroyed()
		{
			List<GameObject> dead = new List<GameObject>();
			foreach (KeyValuePair<GameObject, Component> kv in m_Instances)
			{
				if (kv.Key == null || kv.Value == null)
				{
					dead.Add(kv.Key);
				}
			}
			foreach (GameObject go in dead)
			{
				m_Instances.Remove(go);
				m_Free.Remove(go);
				s_PoolsByObject.Remove(go);
			}
		}
	}

	private static Dictionary<Component, Pool> s_PoolsByPrefab = new Dictionary<Component, Pool>();
	private static Dictionary<GameObject, Pool> s_PoolsByObject = new Dictionary<GameObject, Pool>();
	private static Transform s_Root;

	private static Transform Root
	{
		get
		{
			if (s_Root == null)
			{
				s_Root = new GameObject("PoolManager").transform;
			}
			return s_Root;
		}
	}

	public static void InitPool<T>(T prefab, int count, int maxCount) where T : Component
	{
		if (prefab == null)
		{
			Debug.LogWarning("PoolManager: no prefab to make a pool of");
			return;
		}

		Pool pool = GetPool(prefab);
		pool.m_MaxCount = maxCount;
		pool.RemoveDestroyed();
		while (pool.m_Instances.Count < count && !pool.IsFull)
		{
			Component obj = CreateInstance(pool, Root);
			Park(obj);
			pool.m_Free.Add(obj.gameObject);
		}
	}

	public static T GetPoolObject<T>(T prefab, Transform parent) where T : Component
	{
		if (prefab == null)
		{
			return null;
		}

		Pool pool = GetPool(prefab);
		pool.RemoveDestroyed();

		Component obj = null;
		if (pool.m_Free.Count > 0)
		{
			GameObject go = pool.m_Free[pool.m_Free.Count - 1];
			pool.m_Free.RemoveAt(pool.m_Free.Count - 1);
			obj = pool.m_Instances[go];
			Transform t = obj.transform;
			t.SetParent(parent, false);
			t.localPosition = prefab.transform.localPosition;
			t.localRotation = prefab.transform.localRotation;
			t.localScale = prefab.transform.localScale;
			obj.gameObject.SetActive(true);
		}
		else if (!pool.IsFull)
		{
			obj = CreateInstance(pool, parent);
		}

		return obj as T;
	}

	public static void RepoolObject<T>(T prefab, ref T obj) where T : Component
	{
		if (obj == null)
		{
			return;
		}

		GameObject go = obj.gameObject;
		Pool pool;
		if (!s_PoolsByObject.TryGetValue(go, out pool))
		{
			if (prefab == null)
			{
				// Not from a pool: the caller deals with it
				return;
			}
			pool = GetPool(prefab);
			pool.m_Instances[go] = obj;
			s_PoolsByObject[go] = pool;
		}

		if (!pool.m_Free.Contains(go))
		{
			Park(obj);
			pool.m_Free.Add(go);
		}
		obj = null;
	}

	private static Pool GetPool(Component prefab)
	{
		Pool pool;
		if (!s_PoolsByPrefab.TryGetValue(prefab, out pool))
		{
			pool = new Pool();
			pool.m_Prefab = prefab;
			s_PoolsByPrefab[prefab] = pool;
		}
		return pool;
	}

	private static Component CreateInstance(Pool pool, Transform parent)
	{
		Component obj = Object.Instantiate(pool.m_Prefab, parent);
		pool.m_Instances[obj.gameObject] = obj;
		s_PoolsByObject[obj.gameObject] = pool;
		return obj;
	}

	private static void Park(Component obj)
	{
		obj.gameObject.SetActive(false);
		obj.transform.SetParent(Root, false);
	}
}
