/*
 * Holds renderers set in the inspector; enabling it does nothing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class tk2dSortingOrder:MonoBehaviour
{
    public Renderer[] m_renderers;

    private void OnEnable()
    {
    }
} 
