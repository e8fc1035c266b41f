/*
 * Gives 2D Toolkit text meshes a pair of colours chosen by effect colour, for text drawn with a
 * two-colour gradient; the associated value is ignored.
 */
using UnityEngine;

public class SetFXTextGradient : SetFXProperty 
{
    [System.Serializable]
    public class EffectGradientRef
    {
        [SerializeField] public BoardEffects.EffectColor m_colorRef;
        [SerializeField] public Color m_colorSetting1 = Color.white;
        [SerializeField] public Color m_colorSetting2 = Color.white;
    }

    [SerializeField] private tk2dTextMesh[] m_textMeshes;   
    [SerializeField] private EffectGradientRef[] m_effectColors;

    public override void SetProperties(BoardEffects.EffectColor color, int associatedValue)
    {
        SetColor(color);
    }

    public void SetColor(BoardEffects.EffectColor colorRef)
    {
        foreach(EffectGradientRef effectColor in m_effectColors)
        {
            if( effectColor.m_colorRef == colorRef )
            {
                foreach(tk2dTextMesh textMesh in m_textMeshes)
                {
                    // Both colours come from the same first matching entry, so they always change
                    // together; an unmatched colour changes neither.
                    textMesh.color = effectColor.m_colorSetting1;
                    textMesh.color2 = effectColor.m_colorSetting2;
                }

                break;
            }
        }
    }
}
