/*
 * Swaps 2D Toolkit fonts for a language. SetUp stores a language identifier, and GetFontFor and
 * GetFontScaleFor walk the substitution table for entries whose source font and language both
 * match. SwitchRequired tells callers whether a language has been set.
 */
using UnityEngine;
using Utilities.SingletonPattern;

public class FontSelectionSwitch : SingletonBehaviour
{
    [System.Serializable]
    private class FontSubstitution
    {
        [SerializeField]
        public string m_languageIdentifier;

        [SerializeField]
        public tk2dFontData m_sourceFont;

        [SerializeField]
        public tk2dFontData m_replacementFont;

        public tk2dFontData m_replacementFontOriginal;

        [SerializeField]
        public float m_replacementFontScale;

    }

    [SerializeField]
    private FontSubstitution[] m_fontSubstitution;

    private string m_fontSubLanguageIdentifier; //possible change to an ID

    public void SetUp(string languageIdentifier)
    {

        // An empty or null identifier makes SwitchRequired false.
        m_fontSubLanguageIdentifier = languageIdentifier;
    }

    public bool SwitchRequired()
    {
        return !string.IsNullOrEmpty(m_fontSubLanguageIdentifier);
    }

    public tk2dFontData GetFontFor(tk2dFontData inFont)
    {

        // Outside play mode this returns null instead of the input font.
        if (Application.isPlaying)
        {
            tk2dFontData resultFont = inFont;
            // The loop doesn't stop at a match, so when several entries match the last one wins.
            // With no match the input font comes back.
            foreach (FontSubstitution fs in m_fontSubstitution)
            {
                if ((fs.m_sourceFont == inFont) && fs.m_languageIdentifier == m_fontSubLanguageIdentifier)
                {
                    resultFont = fs.m_replacementFont;
                }
            }
            
            return resultFont;
        }
        return null;
    } 

    public Vector3 GetFontScaleFor(tk2dFontData inFont)
    {
        // Example: a matching entry with scale 0.8 gives (0.8, 0.8, 0.8), and no match gives (1,
        // 1, 1). A matching entry left at 0 gives a zero scale. Unlike GetFontFor, this also runs
        // outside play mode.
        Vector3 resultScale = Vector3.one;
        foreach (FontSubstitution fs in m_fontSubstitution)
        {
            if ((fs.m_sourceFont == inFont) && fs.m_languageIdentifier == m_fontSubLanguageIdentifier)
            {
                resultScale = Vector3.one * fs.m_replacementFontScale;
            }
        }

        return resultScale;
    }
    
}
