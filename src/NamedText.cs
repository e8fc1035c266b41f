/*
 * Marker attribute with no data, placed on string fields such as tk2dLanguageText's key.
 */
using UnityEngine;


public class NamedText : PropertyAttribute
{
    public NamedText()
    {
    }
}
