/*
 * Sets the start colour of particle systems from a table keyed by effect colour; the associated
 * value is not used.
 */
using UnityEngine;

public class SetFXParticleColor : SetFXProperty 
{
    [System.Serializable]
    public class SpriteColorRef
    {
        [SerializeField] public BoardEffects.EffectColor m_colorRef;
        [SerializeField] public Color m_colorSetting = Color.white;
    }
    
    [SerializeField] ParticleSystem[] m_particleSystems;
    [SerializeField] SpriteColorRef[] m_effectColors;

    public override void SetProperties(BoardEffects.EffectColor color, int associatedValue)
    {
        SetColor(color);
    }

    public void SetColor(BoardEffects.EffectColor colorRef)
    {
        foreach( SpriteColorRef spriteColor in m_effectColors )
        {
            if( spriteColor.m_colorRef == colorRef )
            {
                foreach(ParticleSystem particleSystem in m_particleSystems)
                {
                    // startColor applies to particles emitted from now on, so particles already
                    // alive keep their old colour. Only the first matching entry is applied.
                    particleSystem.startColor = spriteColor.m_colorSetting;
                }

                break;
            }
        }
    }
}
