/*
 * Recolours 2D Toolkit text meshes to the colour mapped to an effect colour; the associated value
 * passed in is ignored.
 */
using UnityEngine;

public class SetFXTextColor : SetFXProperty 
{
    [System.Serializable]
    public class EffectColorRef
    {
        [SerializeField] public BoardEffects.EffectColor m_colorRef;
        [SerializeField] public Color m_colorSetting = Color.white;
    }

    [SerializeField] private tk2dTextMesh[] m_textMeshes;   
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
                foreach(tk2dTextMesh textMesh in m_textMeshes)
                {
                    // Only the first entry for the colour is used; if none matches, the text
                    // meshes keep their current colour.
                    textMesh.color = effectColor.m_colorSetting;
                }

                break;
            }
        }
    }
}
