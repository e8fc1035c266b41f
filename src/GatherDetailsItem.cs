/*
 * Shows a harvestable's texture on the sprite, keeping the scale it had before the swap, and makes
 * sure its renderer is visible.
 */
using UnityEngine;

public class GatherDetailsItem : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite m_typeSprite;

    public void SetUpFor(Harvestable pt) {
        Vector3 oldScale = m_typeSprite.scale;

        m_typeSprite.SetSprite(pt.GetTextureName());

        m_typeSprite.scale = oldScale;

        m_typeSprite.GetComponent<Renderer>().enabled = true;
    }
}
