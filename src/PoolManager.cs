/*
 * Keeps inactive copies of prefabs for reuse. Every copy it makes carries a PooledObject naming
 * its prefab. PoolPrefab tops a prefab's pool up to a count, GetFromPool hands out a parked copy
 * (or a new one when none is left), and ReturnToPool parks a copy, inactive, under this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

public class PoolManager : SingletonBehaviour
{
	public static PoolManager Instance { get; private set; }

	public event Action PoolsWereCleared;

	private Dictionary<GameObject, Stack<GameObject>> m_pools = new Dictionary<GameObject, Stack<GameObject>>();

	protected override void OnAwake()
	{
		Instance = this;
	}

	public void PoolPrefab(GameObject prefab, int count)
	{
		Stack<GameObject> pool = GetPool(prefab);
		while (pool.Count < count)
		{
			ReturnToPool(Create(prefab));
		}
	}

	public GameObject GetFromPool(GameObject prefab)
	{
		Stack<GameObject> pool = GetPool(prefab);
		while (pool.Count > 0)
		{
			GameObject pooled = pool.Pop();
			// Copies destroyed with their parent while parked are skipped.
			if (pooled != null)
			{
				pooled.SetActive(true);
				return pooled;
			}
		}
		return Create(prefab);
	}

	public void ReturnToPool(GameObject pooled)
	{
		// Moved out of its parent at once, so a caller emptying a node sees it go.
		pooled.SetActive(false);
		pooled.transform.SetParent(transform, false);

		PooledObject tag = pooled.GetComponent<PooledObject>();
		if (tag == null || tag.m_basePrefab == null)
		{
			// Not made by the pool: nothing to keep it for.
			Destroy(pooled);
			return;
		}

		Stack<GameObject> pool = GetPool(tag.m_basePrefab);
		if (!pool.Contains(pooled))
		{
			pool.Push(pooled);
		}
	}

	private Stack<GameObject> GetPool(GameObject prefab)
	{
		Stack<GameObject> pool;
		if (!m_pools.TryGetValue(prefab, out pool))
		{
			pool = new Stack<GameObject>();
			m_pools.Add(prefab, pool);
		}
		return pool;
	}

	private GameObject Create(GameObject prefab)
	{
		GameObject created = Instantiate(prefab);
		PooledObject tag = created.GetComponent<PooledObject>();
		if (tag == null)
		{
			tag = created.AddComponent<PooledObject>();
		}
		tag.m_basePrefab = prefab;
		return created;
	}
}
