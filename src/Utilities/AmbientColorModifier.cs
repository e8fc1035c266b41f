/*
 * Moves the scene's ambient light from its starting colour toward a set colour as children of a
 * target transform are enabled (or disabled, when m_changeOnEnable is false), in proportion to how
 * many such events have occurred.
 */
using UnityEngine;

namespace Utilities
{
	public class AmbientColorModifier : MonoBehaviour
	{
		public Transform m_target = null;
		public bool m_changeOnEnable = false;

		public Color m_onDisableColor;
		public Color m_onEnableColor;

		private Color m_startColor;

		private int m_targetObjectCount = 0;
		private int m_currentObjectCount = 0;

		private void Awake()
		{
			m_startColor = RenderSettings.ambientLight;

			// The child count is read once here, so children added later are not tracked.
			m_targetObjectCount = m_target.childCount;

			for(int i = 0; i < m_targetObjectCount; ++i)
			{
				Transform t = m_target.GetChild(i);

				if(t != null)
				{
					if(m_changeOnEnable)
					{
						ComponentEvents.Get(t.gameObject).Enabled += () =>
						{
							m_currentObjectCount ++;
							NewObjectEnabled();
						};
					}
					else
					{
						ComponentEvents.Get(t.gameObject).Disabled += () =>
						{
							m_currentObjectCount ++;
							NewObjectEnabled();
						};
					}
				}
				else
				{
					// A missing child counts as already reached, so it does not hold the blend
					// back.
					m_currentObjectCount ++;
				}
			}

			NewObjectEnabled();
		}

		private void NewObjectEnabled()
		{
			// The blend fraction is events seen divided by children counted, clamped to 1; for
			// example, 1 of 4 moves the colour a quarter of the way from the start colour.
			// With no children there is nothing to count, so the start colour stays (0/0 is not a number).
			RenderSettings.ambientLight = Color.Lerp(m_startColor, m_changeOnEnable ? m_onEnableColor : m_onDisableColor, m_targetObjectCount == 0 ? 0f : Mathf.Clamp01(((float)m_currentObjectCount / (float)m_targetObjectCount)));
		}
	}
}
