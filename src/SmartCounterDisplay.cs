/*
 * Displays the value of one or more smart counters in a text mesh, animating from the old value to
 * the new one after each change. Enabling waits until the fetcher is ready, hooks ValueChanged
 * onto its counters and shows the current value; disabling unhooks them. Each change starts a
 * coroutine that waits m_delay seconds and then counts towards the new value over m_rampToTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utilities.SingletonPattern;

public class SmartCounterDisplay : MonoBehaviour 
{
    [SerializeField] tk2dTextMesh   m_textMesh;       
    [SerializeField] float          m_delay;          
    [SerializeField] float          m_rampToTime;     
    [SerializeField] string         m_format;

    [SerializeField] SmartCounterFetch       m_smartCounter;

    private int m_prevValue;
    /// <summary>
    /// Each ramp increments this as it begins, so a running ramp can tell that a newer one has
    /// taken over.
    /// </summary>
    private int m_lastCounter;
    private List<SmartCounter> m_counters = new List<SmartCounter>();

    public void SetDisplayFormat(string newFormat)
    {
        m_format = newFormat;
    }

    void OnEnable( ) 
    {
        StartCoroutine(Initialise());
    }

    void OnDisable()
    {
        UnhookCounters();
    }

    IEnumerator Initialise()
    {
        while (!m_smartCounter.ReadyToFetch())
        {
            yield return null;
        }

        // Unhooking first stops a re-enable from subscribing the same counters twice.
        UnhookCounters();

        int displayValue = 0;
        m_lastCounter = 0;

        if (m_smartCounter.GetSmartCounters() != null)
        {
            foreach (SmartCounter smartCounter in m_smartCounter.GetSmartCounters())
            {
                smartCounter.OnValueChange += ValueChanged;
                // With several counters, the text and the ramp's start value come from the last
                // counter; with none, the text shows zero.
                displayValue = m_prevValue = smartCounter.Get();
                m_counters.Add(smartCounter);
            }
        }
        m_textMesh.text = string.Format(m_format, displayValue);
        m_textMesh.Commit();
    }

    void UnhookCounters()
    {
        foreach (SmartCounter smartCounter in m_counters)
        {
            smartCounter.OnValueChange -= ValueChanged;
        }

        m_counters.Clear();
    }

    public void ValueChanged(int value, int change, bool reset, Transform origin, BoardEffects.EffectColor col)
    {
        if (this.enabled == true && gameObject.activeInHierarchy)
        {
            // A reset cancels pending and running ramps and shows the new value without the delay.
            if (reset)
            {
                StopAllCoroutines();
                StartCoroutine(WaitThenActivate(value, 0.0f, m_format));
            }
            else
            {
                StartCoroutine(WaitThenActivate(value, m_delay, m_format));
            }
        }
        
    }

    private string GenerateText(string format, int value)
    {
        string text = string.Format(format, value);
        // Formatted text longer than 100 characters is replaced by an empty string.
        if (text.Length > 100)
        {
            return string.Empty;
        }
        return text;
    }

    IEnumerator WaitThenActivate(int value, float delay, string format)
    {        
        yield return new WaitForSeconds(delay);

        ++m_lastCounter;
        int myCounter = m_lastCounter;

        if(m_rampToTime > 0.0f)
        {
            float t = 0.0f;

            while(t < m_rampToTime)
            {
                t += Time.deltaTime;
                float interpolator = Mathf.Clamp01(t / m_rampToTime);
                int nValue = (int)Mathf.Lerp(m_prevValue, value, interpolator);
                m_textMesh.text = GenerateText(format, nValue);
                m_textMesh.Commit();
                yield return null; 
       
                // A newer ramp has started, so this one stops and leaves m_prevValue at what it
                // last showed. For example, a 100 to 200 ramp cut halfway leaves 150, and the
                // newer ramp continues from there.
                if(m_lastCounter != myCounter)
                {
                    m_prevValue = nValue;
                    yield break;
                }
            }
            m_textMesh.text = GenerateText(format, value);
            m_textMesh.Commit();
        }
        else
        {                        
            m_textMesh.text = GenerateText(format, value);
            m_textMesh.Commit();
        }
        
        m_prevValue = value;
    }
}
