/*
 * Spreads the pooling of one prefab over several frames. It starts in Awake, or later when
 * SystemLoader starts it as a registered loadable with no dependencies. IsLoaded turns true one
 * frame after the final call.
 */
using System.Collections;
using UnityEngine;

namespace Fenlera
{
    public class AutoPool : MonoBehaviour, ILoadableSystem
    {
        [SerializeField] private GameObject m_prefabToPool;
        [SerializeField] private int m_numberToPool;
        [SerializeField] private bool m_loadableSystemRegistered;

        private bool m_loaded = false;

        [SerializeField] private int m_ratePerFrame = 8;

        private void Awake()
        {
            if(m_loadableSystemRegistered) {
                SystemLoader.Instance.RegisterLoadable(this, this.name);
            } else {
                this.StartLoad();
            }
        }

        public bool IsLoaded()
        {
            return m_loaded;
        }

        public void StartLoad()
        {
            StartCoroutine(DoPrefabs());
        }

        public ILoadableSystem[] GetDependencies()
        {
            return new ILoadableSystem[0];
        }

        private IEnumerator DoPrefabs()
        {
            // The count passed grows by m_ratePerFrame each frame, then the full count is passed
            // once more. Example: 20 at rate 8 passes 0, 8, 16 and then 20.
            for (int i = 0; i < m_numberToPool; i += m_ratePerFrame)
            {
                PoolManager.Instance.PoolPrefab(m_prefabToPool, i);
                yield return null;
            }
            PoolManager.Instance.PoolPrefab(m_prefabToPool, m_numberToPool);
            yield return null;
            m_loaded = true;
        }
    }
}
