/*
 * Supplies counters to listeners, which wait for ReadyToFetch before calling GetSmartCounters.
 */
using UnityEngine;

public abstract class SmartCounterFetch : MonoBehaviour
{
    public abstract SmartCounter[] GetSmartCounters();

    public virtual bool ReadyToFetch()
    {
        return true;
    }
}
