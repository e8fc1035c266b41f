/*
 * Copies another tk2d camera's zoom factor onto this camera every frame, so the two stay in step.
 */
using UnityEngine;

public class MatchTk2DCameraZoom : MonoBehaviour
{
	[SerializeField] private tk2dCamera m_tk2dCamera;
	[SerializeField] private tk2dCamera m_tk2dCameraToMatch;	
	void Update ()
	{
		m_tk2dCamera.ZoomFactor = m_tk2dCameraToMatch.ZoomFactor;
	}	
}
