/*
 * Writes the associated number into every label using m_format, optionally with a leading plus
 * sign; the effect colour is ignored.
 */
using UnityEngine;

public class SetFXValue : SetFXProperty 
{
    [SerializeField]tk2dTextMesh[] m_labels;
    [SerializeField]string m_format;
    [SerializeField]bool m_inludeSign;
    [SerializeField]FXTrigger[] m_positiveValueFX;

    public override void SetProperties(BoardEffects.EffectColor color, int associatedValue)
    {
        SetValue(associatedValue);
    }

    public void SetValue(int value)
    {
        string value_text = string.Empty;
        
        // With the sign enabled, 5 with format "{0}" gives "+5" and fires the positive effects. -5
        // already formats as "-5", and zero gets no sign.
        if(m_inludeSign && value > 0)
        {
            value_text = "+";
            foreach(var fx in m_positiveValueFX)
            {
               if(fx != null)
               {
                   fx.TriggerEffect(Vector3.zero, Vector3.zero, 0, BoardEffects.EffectColor.None, 0); 
               }
            }
        }

        value_text += string.Format(m_format, value);

        foreach(var label in m_labels)
        {
            label.text = value_text;
            label.Commit();
        }
    }
}
