/*
 * Recolours a set of 2D Toolkit sprites to the colour configured for an effect colour; the integer
 * passed through SetProperties is ignored.
 */
using UnityEngine;

public class SetBaseSpriteColor : SetFXProperty 
{
    [System.Serializable]
    public class SpriteColorRef
    {
        [SerializeField] public BoardEffects.EffectColor m_colorRef;
        [SerializeField] public Color m_colorSetting = Color.white;
    }
    
    [SerializeField] tk2dBaseSprite[] m_sprites;
    [SerializeField] SpriteColorRef[] m_effectColors;

    public override void SetProperties(BoardEffects.EffectColor color, int associatedValue)
    {
        SetColor(color);
    }

    public void SetColor(BoardEffects.EffectColor colorRef)
    {
        // The first entry matching the colour wins; with no match, the sprites keep their current
        // colour.
        foreach( SpriteColorRef spriteColor in m_effectColors )
        {
            if( spriteColor.m_colorRef == colorRef )
            {
                foreach(tk2dBaseSprite sprite in m_sprites)
                {
                    sprite.color = spriteColor.m_colorSetting;
                }

                break;
            }
        }
    }
}
