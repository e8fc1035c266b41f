/*
 * Tags a pooled instance with a version number and the prefab it came from.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour {
    public int m_objectVersion;     // Bump when changes, so old objects can be deleted.
    public GameObject m_basePrefab; // points back to prefab used. Not set for custom-instantiated objects
}
