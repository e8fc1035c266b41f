/*
 * Scrolls a texture on this object's MeshRenderer material by moving its offset every frame,
 * restarting from zero offset each time the component is enabled.
 */
using UnityEngine;

public class AnimatedUV : MonoBehaviour {

	[SerializeField] private float m_speedX;
    [SerializeField] private float m_speedY;
    [SerializeField]
    public string m_textureId = "_MainTex";

    private MeshRenderer m_smokeyMesh;

    private Vector2 m_currentOffset;

    private void OnEnable()
    {
         m_currentOffset = Vector2.zero;
    }

    void Awake ()
    {
        m_smokeyMesh = GetComponent<MeshRenderer>();
    }
	
	void Update ()
    {
        // Y speed is subtracted, so a positive m_speedY moves the offset downward; both speeds are
        // per second.
        m_currentOffset += m_speedX * Vector2.right * Time.deltaTime - m_speedY * Vector2.up * Time.deltaTime;
        m_smokeyMesh.material.SetTextureOffset(m_textureId, m_currentOffset);
    }
}
