/*
 * Keeps the current level's session data and the player's session data for as long as the app
 * runs. Each is created lazily on first request, so callers never receive null. When the app
 * returns from a pause, the player's session start time is reset.
 */
using UnityEngine;
using Utilities.SingletonPattern;
using UnityEngine.Purchasing;

/// <summary>
/// Holds persistant session for the lifetime of the app
/// </summary>
public class SessionData : SingletonBehaviour
{
    private LevelSessionData m_currentLevelSessionData;
    private PlayerSessionData m_playerSessionData;
    private bool m_wasPreviouslyPaused;

    #region External API

    public LevelSessionData GetCurrentLevelSessionData()
    {
        if(m_currentLevelSessionData == null)
        {
            m_currentLevelSessionData = new LevelSessionData();
        }
        return m_currentLevelSessionData;
    }

    public PlayerSessionData GetPlayerSessionData()
    {
        if (m_playerSessionData == null)
        {
            m_playerSessionData = new PlayerSessionData();
        }
        return m_playerSessionData;
    }

    #endregion

    #region Internal Logic

    private void OnApplicationPause(bool paused)
    { 
        // If we've resumed after a pause call the time update
        if(!paused && m_wasPreviouslyPaused)
        {
            GetPlayerSessionData().UpdateTimeCurrentSessionStarted();
        }
        // Recorded on every call, so only a true followed by a false counts as a resume; a false
        // with no earlier true does nothing.
        m_wasPreviouslyPaused = paused;
    }

    #endregion
}
