/*
 * Keeps 16 clones each of a stencil, simple liquid, complex liquid and bubble material, where list
 * index i carries stencil reference i + 1. It also hands out per-cell indices so that neighbouring
 * board cells use different references. GetRefIndex marks cells as used and Update clears every
 * mark each frame, so the +4 offset only separates repeat requests made within one frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities.SingletonPattern;

public class StencilValueHolder : SingletonBehaviour
{
    [SerializeField]
    private Material m_sourceMaterialStencil;
    [SerializeField]
    private Material m_sourceMaterialLiquid;
    [SerializeField]
    private Material m_sourceMaterialLiquidComplex;
    [SerializeField]
    private Material m_bubbleMaterial;
    private List<Material> m_clonedMaterialsStencil = new List<Material>();
    private List<Material> m_clonedMaterialsLiquid = new List<Material>();
    private List<Material> m_clonedMaterialsLiquidComplex = new List<Material>();
    private List<Material> m_clonedBubblesMaterials = new List<Material>();
    private bool[,] m_usedGrids = new bool[8, 8];
 
    protected override void OnAwake()
    {
        const int maxstencildepth = 16;
        // Pass runs from 1 to 16, so index 0 in every list returns the clone with _Ref 1.
        for (int pass = 1; pass < maxstencildepth + 1; pass++)
        {
            Material cloneMatLiquid = Instantiate(m_sourceMaterialLiquid);
            cloneMatLiquid.SetInt("_Ref", pass);
            cloneMatLiquid.name = "LiquidSimple"+pass;
            m_clonedMaterialsLiquid.Add(cloneMatLiquid);

            Material cloneMatStencil = Instantiate(m_sourceMaterialStencil);
            cloneMatStencil.SetInt("_Ref", pass);
            cloneMatStencil.name = "Stencil"+pass;
            m_clonedMaterialsStencil.Add(cloneMatStencil);
            
            Material cloneMatLiquidComplex = Instantiate(m_sourceMaterialLiquidComplex);
            cloneMatLiquidComplex.SetInt("_Ref", pass);
            cloneMatLiquidComplex.name = "LiquidComplex"+pass;
            m_clonedMaterialsLiquidComplex.Add(cloneMatLiquidComplex);
            
            Material cloneMatBubble = Instantiate(m_bubbleMaterial);
            cloneMatBubble.SetInt("_Ref", pass);
            cloneMatBubble.name = "Bubbles"+pass;
            m_clonedBubblesMaterials.Add(cloneMatBubble);
        }
    }

    public int GetRefIndex(int gridX, int gridY)
    {
        // Taking Abs of the remainder maps -3 and 3 to the same slot 3, which keeps both indices
        // within 0 to 7.
        int xsafe = Mathf.Abs(gridX % 8);
        int ysafe = Mathf.Abs(gridY % 8);
        // Parity of x and y gives 0 to 3; for cell (3, 2) it is 1 + 0 = 1. A second or later
        // request for that cell in the same frame returns 5.
        int val = ((xsafe+128) % 2) + ((ysafe+128) % 2) * 2;
        if (m_usedGrids[xsafe, ysafe])
        {
            val += 4;
        }

        m_usedGrids[xsafe, ysafe] = true;
        return val;
    }

    private void Update()
    {
        for (int x = 0; x < 8; x++)
        for (int y = 0; y < 8; y++)
            m_usedGrids[x, y] = false;
    }

    public Material GetStencilMaterial(int refIndex)
    {
        return m_clonedMaterialsStencil[refIndex];
    }

    public Material GetLiquidMaterial(int refIndex)
    {
        return m_clonedMaterialsLiquid[refIndex];
    }
    
    public Material GetLiquidMaterialComplex(int refIndex)
    {
        return m_clonedMaterialsLiquidComplex[refIndex];
    }
    
    public Material GetBubbleMaterial(int refIndex)
    {
        return m_clonedBubblesMaterials[refIndex];
    }
}
