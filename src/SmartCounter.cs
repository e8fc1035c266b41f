/*
 * Holds an integer and calls OnValueChange when Set changes it or is told to reset. The change
 * amount, origin and colour are passed through as given, not computed.
 */
using UnityEngine;

public class SmartCounter
{
    private int m_value;
    public delegate void SmartCounterValueChange(int newValue, int change, bool reset, Transform origin, BoardEffects.EffectColor col);
    public SmartCounterValueChange OnValueChange;

    public SmartCounter()
    { }

    public SmartCounter(int startValue)
    {
        m_value = startValue;
    }

    public void Set(int newValue, int change, bool reset, Transform origin, BoardEffects.EffectColor col)
    {
        // Setting 5 while holding 5 raises nothing unless reset is true, and the value is stored
        // either way.
        if (m_value != newValue || reset)
        {
            if (OnValueChange != null)
            {
                OnValueChange(newValue, change, reset, origin, col);
            }
        }
        m_value = newValue;
    }

    public int Get()
    {
        return m_value;
    }
}
