/*
 * Describes one kind of board space as an asset. It sets whether pieces can fill the space, which
 * texture it draws and whether it counts as uncleared. It also names the space kind it becomes
 * when destroyed, and the audio and effect tied to that change. Accessors return the serialized
 * settings, except GetTextureName, which picks between two textures by grid position.
 */
using UnityEngine;

public class SpaceType : ScriptableObject
{
    [SerializeField] private bool m_fillable = false;
    [SerializeField] private string m_textureName;
    [SerializeField] private Texture2D m_chequerTexture;
    [SerializeField] private string m_chequerTextureName;
    [SerializeField] private SpaceTypeReference m_changeToTypeOnDestroyREF;
    [SerializeField] private bool m_countAsUncleared;
    [SerializeField] private string m_changeTypeAudioEvent;
    [SerializeField] private BoardEffects.EffectType m_effectOnClear;

    public string GetTextureName(int x, int y)
    {
        if (string.IsNullOrEmpty(m_chequerTextureName))
        {
            return m_textureName;
        }
        // When a chequer name is set, the parity of x + y picks the texture: (0,0) and (1,1) give
        // the chequer texture, while (1,0) gives the main one.
        int odd = (y % 2 + x % 2) % 2;

        if (odd == 1)
        {
            return m_textureName;
        }
        return m_chequerTextureName;
    }

    public bool IsFillable()
    {
        return m_fillable;
    }

    public bool CountsAsUncleared()
    {
        return m_countAsUncleared;
    }

    public SpaceType ChangeToType()
    {
        return m_changeToTypeOnDestroyREF.Get();
    }

    public string GetChangeTypeAudioEvent()
    {
        return m_changeTypeAudioEvent;
    }

    public BoardEffects.EffectType GetEffectType()
    {
        return m_effectOnClear;
    }
}
