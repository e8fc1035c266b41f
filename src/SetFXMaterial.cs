/*
 * Swaps the material of effect renderers for the one configured against an effect colour, ignoring
 * the associated value.
 */
using UnityEngine;

public class SetFXMaterial : SetFXProperty 
{
    [System.Serializable]
    public class EffectColorRef
    {
        [SerializeField] public BoardEffects.EffectColor m_colorRef;
        [SerializeField] public Material m_colorMaterial;
    }

    [SerializeField] private Renderer[] m_fxRenderers;   
    [SerializeField] private EffectColorRef[] m_effectColors;

    public override void SetProperties(BoardEffects.EffectColor color, int associatedValue)
    {
        SetMaterial(color);
    }

    public void SetMaterial(BoardEffects.EffectColor colorRef)
    {
        foreach(EffectColorRef effectColor in m_effectColors)
        {
            if( effectColor.m_colorRef == colorRef )
            {
                foreach( Renderer fx in m_fxRenderers )
                {
                    // Assigning replaces the renderer's material outright. The first matching
                    // entry is used, and an unmatched colour leaves every renderer unchanged.
                    fx.material = effectColor.m_colorMaterial;
                }

                break;
            }
        }
    }
}
