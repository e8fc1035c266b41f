/*
 * Switches input colliders off and on. Each collider keeps a count of the locks on it (screens and
 * the tutorial lock may share colliders), and it is enabled again only when the last lock is gone.
 * DisableAllLayers locks every active collider in the scene; EnableAllLayers releases those locks.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

public class InputLayerInterface : SingletonBehaviour
{
	private Dictionary<Collider, int> m_lockCounts = new Dictionary<Collider, int>();
	private List<Collider> m_allLayersLocked = new List<Collider>();

	public void DisableCollider(Collider col, bool debug)
	{
		int count;
		m_lockCounts.TryGetValue(col, out count);
		m_lockCounts[col] = count + 1;
		col.enabled = false;
		if (debug)
		{
			Debug.Log("InputLayerInterface: disabled " + col.name + ", locks " + (count + 1));
		}
	}

	public void EnableCollider(Collider col, bool debug)
	{
		int count;
		if (!m_lockCounts.TryGetValue(col, out count))
		{
			return;
		}
		if (count > 1)
		{
			m_lockCounts[col] = count - 1;
		}
		else
		{
			m_lockCounts.Remove(col);
			if (col != null)
			{
				col.enabled = true;
			}
		}
		if (debug)
		{
			Debug.Log("InputLayerInterface: released " + col.name + ", locks " + (count - 1));
		}
	}

	public void DisableAllLayers()
	{
		foreach (Collider col in FindObjectsOfType<Collider>())
		{
			if (col.enabled)
			{
				DisableCollider(col, false);
				m_allLayersLocked.Add(col);
			}
		}
	}

	public void EnableAllLayers()
	{
		foreach (Collider col in m_allLayersLocked)
		{
			EnableCollider(col, false);
		}
		m_allLayersLocked.Clear();
	}
}
