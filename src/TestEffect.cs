/*
 * Drives a cross-fade between two materials from a single 0 to 1 slider. It also runs in edit
 * mode, so the effect updates as the value changes in the inspector.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestEffect : MonoBehaviour
{
	public Material m_dissolveMaterial;
	public Material m_appearMaterial;

	[Range(0, 1)]
	[SerializeField]
	private float m_value;

	[SerializeField]
	private bool m_effectsAlpha;

	private void Update()
	{
		if(m_dissolveMaterial != null && m_appearMaterial != null)
		{
			if(m_effectsAlpha)
			{
				Color col1 = m_dissolveMaterial.color;
				// For example, a value of 0.3 makes the dissolving material 0.7 opaque and the
				// appearing one 0.3.
				col1.a = 1 - m_value;

				Color col2 = m_appearMaterial.color;
				col2.a = m_value;

				m_dissolveMaterial.color = col1;
				m_appearMaterial.color = col2;

			}
			else
			{
				// Otherwise both shaders' _SliceAmount are set in opposite directions, so one
				// fades out as the other appears.
				m_dissolveMaterial.SetFloat("_SliceAmount", m_value);
				m_appearMaterial.SetFloat("_SliceAmount", 1 - m_value);
			}
		}
	}
}
