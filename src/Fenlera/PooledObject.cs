/*
 * Data-only component exposing a version number and a base prefab reference.
 */
using UnityEngine;

namespace Fenlera
{
    public class PooledObject : MonoBehaviour
    {
        public int m_objectVersion;
        public GameObject m_basePrefab;
    }
}
