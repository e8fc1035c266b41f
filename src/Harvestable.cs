/*
 * Base asset type for anything harvestable; each subclass supplies its texture name.
 */
using UnityEngine;

public abstract class Harvestable : ScriptableObject 
{
    public abstract string GetTextureName();
}
