/*
 * Holds when the current play session started, in local time; it is set on construction and reset
 * by each call to UpdateTimeCurrentSessionStarted.
 */
using System;

public class PlayerSessionData
{
    private DateTime m_timeCurrentSessionStarted;

    public PlayerSessionData()
    {
        UpdateTimeCurrentSessionStarted();
    }

    public DateTime GetTimeCurrentSessionStarted()
    {
        return m_timeCurrentSessionStarted;
    }

    public void UpdateTimeCurrentSessionStarted()
    {
        m_timeCurrentSessionStarted = DateTime.Now;
    }
}
