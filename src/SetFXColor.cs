/*
 * Tints effect renderers with the colour configured for an effect colour, looked up in a table set
 * in the inspector.
 */
using UnityEngine;

public class SetFXColor : SetFXProperty 
{
    [System.Serializable]
    public class EffectColorRef
    {
        [SerializeField] public BoardEffects.EffectColor m_colorRef;
        [SerializeField] public Color m_colorSetting = Color.white;
    }

    [SerializeField] private Renderer[] m_fxRenderers;   
    [SerializeField] private EffectColorRef[] m_effectColors;

    public override void SetProperties(BoardEffects.EffectColor color, int associatedValue)
    {
        SetColor(color);
    }

    public void SetColor(BoardEffects.EffectColor colorRef)
    {
        foreach(EffectColorRef effectColor in m_effectColors)
        {
            if( effectColor.m_colorRef == colorRef )
            {
                foreach( Renderer fx in m_fxRenderers )
                {
                    // Writes the shader's _TintColor property. Reading Renderer.material gives
                    // each renderer its own material instance, so shared material assets are not
                    // changed. An unmatched colour changes nothing.
                    fx.material.SetColor("_TintColor", effectColor.m_colorSetting);
                }

                break;
            }
        }
    }
}
