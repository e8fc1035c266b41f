/*
 * Moves an object between two editor-set layouts as the tk2d camera's orientation changes, both in
 * play mode and in the editor. Start finds the camera behind the camera anchor and applies the
 * current layout. Update reads the orientation every frame, keeps isInLandscapeMode in step, and
 * repositions only when the orientation differs from the last one seen. Each layout sets the
 * shared camera anchor's anchor point, forces the anchor to update, then sets this object's local
 * x and y.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UpdateAnchorAndLocalPositionBasedOnOrientation : MonoBehaviour
{
	//vvv SETUP THESE VARIABLES IN EDITOR vvv

	public tk2dBaseSprite.Anchor m_anchorPointLandscape;
	public Vector3 m_localPositionLandscape = Vector3.zero;
	public tk2dBaseSprite.Anchor m_anchorPointPortrait;
	public Vector3 m_localPositionPortrait = Vector3.zero;
	public tk2dCameraAnchor m_cameraAnchor;

	//^^^ SETUP THESE VARIABLES IN EDITOR ^^^

	private tk2dCamera m_camera = null;
	private DeviceOrientation m_currentDeviceOrientation = DeviceOrientation.Portrait;
	/// <summary>
	/// Starts different from Portrait, so the first Update that reads Portrait still counts as a
	/// change and applies the layout again, even though Start has already applied it.
	/// </summary>
	private DeviceOrientation m_lastDeviceOrientation = DeviceOrientation.PortraitUpsideDown;

	public bool isInLandscapeMode { get; private set; }

	//Use this for initialization
	void Start () 
	{
		if (m_cameraAnchor != null)
		{
			m_camera = m_cameraAnchor.AnchorCamera.GetComponent<tk2dCamera>();
			if (m_camera != null)
			{
				m_currentDeviceOrientation = OrientationHelper.GetOrientationFromTk2dCamera(m_camera);
				HandleOrientationChanged();
			}
		}
	}
	
	//Update is called once per frame
	void Update ()
	{
		if (s_executeScript)
		{
			if (m_camera != null)
			{
				m_currentDeviceOrientation = OrientationHelper.GetOrientationFromTk2dCamera(m_camera);
			}
			else if (m_cameraAnchor != null && m_cameraAnchor.AnchorCamera != null)
			{
				// The camera may not be available at Start, so it is looked up here and the
				// orientation is read from the next frame on.
				m_camera = m_cameraAnchor.AnchorCamera.GetComponent<tk2dCamera>();
			}

			// Face-up, face-down and unknown orientations match neither branch and leave the flag
			// as it was.
			if (m_currentDeviceOrientation == DeviceOrientation.LandscapeLeft ||
			    m_currentDeviceOrientation == DeviceOrientation.LandscapeRight)
			{
				isInLandscapeMode = true;
			}
			else if (m_currentDeviceOrientation == DeviceOrientation.Portrait || 
			         m_currentDeviceOrientation == DeviceOrientation.PortraitUpsideDown)
			{
				isInLandscapeMode = false;
			}

			if (m_currentDeviceOrientation != m_lastDeviceOrientation)
			{
				m_lastDeviceOrientation = m_currentDeviceOrientation;
				HandleOrientationChanged();
			}
		}
	}

	private void HandleOrientationChanged()
	{
		UpdatePosition();
	}

	public void UpdatePosition()
	{
		if (m_cameraAnchor != null)
		{
			if (m_currentDeviceOrientation == DeviceOrientation.Portrait || m_currentDeviceOrientation == DeviceOrientation.PortraitUpsideDown)
			{
				isInLandscapeMode = false;
				m_cameraAnchor.AnchorPoint = m_anchorPointPortrait;
				m_cameraAnchor.ForceUpdateTransform();

				// z is kept from the current position, so only the planar offset changes.
				transform.localPosition = new Vector3(m_localPositionPortrait.x, m_localPositionPortrait.y, transform.localPosition.z);
			}
			else if (m_currentDeviceOrientation == DeviceOrientation.LandscapeLeft || m_currentDeviceOrientation == DeviceOrientation.LandscapeRight)
			{
				m_cameraAnchor.AnchorPoint = m_anchorPointLandscape;
				m_cameraAnchor.ForceUpdateTransform();

				transform.localPosition = new Vector3(m_localPositionLandscape.x, m_localPositionLandscape.y, transform.localPosition.z);
			}
		}
	}

	static bool s_executeScript = true;
}
