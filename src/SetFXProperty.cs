/*
 * Base for effect components that take an effect colour and a number.
 */
using UnityEngine;

public abstract class SetFXProperty : MonoBehaviour 
{
    public abstract void SetProperties(BoardEffects.EffectColor color, int associatedValue = 0);

}
