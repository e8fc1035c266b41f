/*
 * Supplies the current level's score counter as a one-item array, or an empty array when no
 * session data exists.
 */
using UnityEngine;
using Utilities.SingletonPattern;

public class SmartCounterFetchCurrentScore : SmartCounterFetch
{
    public override SmartCounter[] GetSmartCounters()
    {
        if (Utilities.SingletonPattern.SingletonManager.Get<SessionData>() != null)
        {
            return new SmartCounter[] { Utilities.SingletonPattern.SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().GetScoreCounter() };
        }
        return new SmartCounter[0];
    }
}
