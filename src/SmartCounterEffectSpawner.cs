/*
 * Spawns a flying effect from an origin to a target whenever a counter from a SmartCounterFetch
 * source changes. Setup waits until the source is ready, pools the effect prefab and subscribes to
 * every counter. The pool is refilled whenever the pool manager clears its pools, and all
 * subscriptions are removed on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

public class SmartCounterEffectSpawner : MonoBehaviour
{
    [SerializeField] private SmartCounterFetch m_smartCounter;
    [SerializeField] private GameObject m_effectPrefab;
    [SerializeField] private Transform m_endTarget;
    [SerializeField] private float m_time;
    [SerializeField] private EffectHelper.GameLayerType m_gameLayerType;
    [SerializeField] private int m_amountToPool;
    [SerializeField] private Transform m_forceOrigin;
    [SerializeField] private bool m_onlyOnPositive;

    private List<SmartCounter> m_counters;
    private bool m_setUp;

    private void Start()
    {
        SingletonManager.Get<PoolManager>().PoolsWereCleared += this.RepoolObjects;
    }

    private void OnEnable()
    {
        StartCoroutine(Initialise());
    }

    private IEnumerator Initialise()
    {
        // Runs on every enable but subscribes only once. If the source returned null, m_setUp
        // stays false and the next enable tries again.
        if (!m_setUp)
        {
            while (!m_smartCounter.ReadyToFetch())
            {
                yield return null;
            }
            if (m_smartCounter.GetSmartCounters() != null)
            {
                RepoolObjects();

                m_counters = new List<SmartCounter>();

                foreach (SmartCounter sc in m_smartCounter.GetSmartCounters())
                {
                    m_counters.Add(sc);
                    sc.OnValueChange += this.ValueChanged;
                }
                m_setUp = true;
            }
        }
    }

    private void OnDestroy()
    {
        if (SingletonManager.Get<PoolManager>() != null)
        {
            SingletonManager.Get<PoolManager>().PoolsWereCleared -= this.RepoolObjects;
        }
        if (m_counters != null)
        {
            foreach (SmartCounter sc in m_counters)
            {
                sc.OnValueChange -= this.ValueChanged;
            }
        }
    }

    private void RepoolObjects()
    {
        // A pool size of zero skips pooling entirely.
        if (m_amountToPool != 0)
        {
            SingletonManager.Get<PoolManager>().PoolPrefab(m_effectPrefab, m_amountToPool);
        }
    }

    private void ValueChanged(int newValue, int change, bool reset, Transform origin, BoardEffects.EffectColor color)
    {
        // A forced origin replaces the one sent by the counter, so effects still fire when the
        // counter supplies no transform.
        if (m_forceOrigin != null)
        {
            origin = m_forceOrigin;
        }
        // Resets, a missing origin and a disabled component produce no effect. With
        // m_onlyOnPositive set, a change of 0 or less is skipped as well.
        if (origin != null && !reset && this.enabled)
        {
            if ( change > 0 || !m_onlyOnPositive)
            {
                SingletonManager.Get<EffectHelper>().SpawnFX(m_effectPrefab, origin, m_endTarget, color, m_time, m_gameLayerType, change);
            }
        }
    }
}
