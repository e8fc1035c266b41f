/*
 * Recolours tk2dSprite components to the colour mapped to an effect colour, ignoring the
 * associated value.
 */
using UnityEngine;

public class SetSpriteColor : SetFXProperty 
{
    [System.Serializable]
    public class SpriteColorRef
    {
        [SerializeField] public BoardEffects.EffectColor m_colorRef;
        [SerializeField] public Color m_colorSetting = Color.white;
    }
    
    [SerializeField] tk2dSprite[] m_sprites;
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
                // Only the first matching entry applies, and no match leaves the colours
                // unchanged. Unlike SetBaseSpriteColor, this array accepts only tk2dSprite, not
                // other tk2dBaseSprite types.
                foreach(tk2dSprite sprite in m_sprites)
                {
                    sprite.color = spriteColor.m_colorSetting;
                }

                break;
            }
        }
    }
}
