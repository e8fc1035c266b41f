/*
 * Switches whole child objects on or off by effect colour instead of tinting them; the associated
 * value is ignored.
 */
using UnityEngine;

using System.Linq;

public class SetFXColorHierarchies : SetFXProperty 
{
    [System.Serializable]
    public class EffectColorObject
    {
        [SerializeField] public BoardEffects.EffectColor[] m_colorRef;
        [SerializeField] public GameObject m_objectToEnable;
    }
    

    [SerializeField] private Renderer[] m_fxRenderers;   
    [SerializeField] private EffectColorObject[] m_effectSwitches;

    public override void SetProperties(BoardEffects.EffectColor color, int associatedValue)
    {
        SetColor(color);
    }

    public void SetColor(BoardEffects.EffectColor colorRef)
    {
        foreach(EffectColorObject effect in m_effectSwitches)
        {
            if (effect.m_objectToEnable != null)
            {
                // Every entry is set on each call, so an object stays active only while its list
                // contains the current colour, and several objects can be active at once.
                effect.m_objectToEnable.SetActive(effect.m_colorRef.Contains(colorRef));
            }
        }
    }
}
