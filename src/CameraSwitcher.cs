/*
 * Moves and zooms a tk2d camera with HOTween tweens, either onto a board object (FocusOn) or back
 * to its rest view (Return). The base zoom comes from the first zoom setting whose aspect ratio
 * does not exceed the screen's, and every requested zoom is multiplied by it. Each new move first
 * kills the running tweens on the camera and on the moved transform, so only one move is ever
 * active. The current focus target and zoom are remembered so an orientation change can re-apply
 * them.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using UnityEngine;

public class CameraSwitcher : MonoBehaviour
{
	#region Fields

	[SerializeField]
	private float m_tweenDuration = 1;

	[SerializeField]
	private tk2dCamera m_2dCamera;

	[SerializeField]
	private Transform m_transformToMove;

	[Serializable]
	private class ZoomSetting
	{
		[SerializeField]
		public float m_aspectRatio;

		[SerializeField]
		public float m_zoomBase;
	}

	/// <summary>
	/// Checked in array order and the first match wins, so entries should run from widest aspect
	/// ratio down. With a 1.78 screen and entries for 2.0 and 1.5, the 1.5 entry is chosen.
	/// </summary>
	[SerializeField]
	private ZoomSetting[] m_zoomSettings;

	private GameObject m_currentZoomTarget;

	private float m_currentZoomAmount;

	private float m_currentZoomBase;

	#endregion

	#region Public Methods
	/// <summary>
	/// Resets to the rest view with no tween: any running tweens are killed, the position is set to
	/// zero and the zoom to the base for the current aspect. The fallback base is 1 when no setting
	/// matches.
	/// </summary>
	private void OnEnable()
	{
		if ( m_transformToMove == null )
		{
			m_transformToMove = m_2dCamera.transform;
		}

		// Calculate starting zoom level
		m_currentZoomBase = 1.0f;
		float aspect = (float)Screen.width / (float)Screen.height;
		foreach ( var setting in m_zoomSettings )
		{
			if ( aspect >= setting.m_aspectRatio )
			{
				m_currentZoomBase = setting.m_zoomBase;
				break;
			}
		}

		if ( m_2dCamera == null)
		{
			Debug.LogError("Camera switcher has lost reference to camera!");
		}

		foreach (var tween in HOTween.GetTweenersByTarget(m_2dCamera, true))
		{
			tween.Kill();
		}

		foreach (var tween in HOTween.GetTweenersByTarget(m_transformToMove, true))
		{
			tween.Kill();
		}

		m_transformToMove.localPosition = Vector3.zero;
		m_2dCamera.ZoomFactor = m_currentZoomBase;
	}

	private void HandleOrientationChanged(DeviceOrientation orientation)
	{
		// Calculate starting zoom level
		m_currentZoomBase = 1.0f;
		float aspect = (float)Screen.width / (float)Screen.height;
		foreach ( var setting in m_zoomSettings )
		{
			if ( aspect >= setting.m_aspectRatio )
			{
				m_currentZoomBase = setting.m_zoomBase;
				break;
			}
		}

		// A remembered target is refocused almost instantly under the new base zoom; with no
		// target, only the zoom factor is reset.
		if (m_currentZoomTarget != null)
		{
			FocusOnImmediate( m_currentZoomTarget, m_currentZoomAmount );
		}
		else
		{
			m_2dCamera.ZoomFactor = m_currentZoomBase;
		}
	}

	public void FocusOn( GameObject go, float zoom )
	{
		StartCoroutine(DoFocus(go, zoom, m_tweenDuration));
	}

	public void FocusOnImmediate( GameObject go, float zoom )
	{
		// A 0.01-second tween instead of m_tweenDuration, so the change looks immediate but still
		// goes through the tween path.
		StartCoroutine(DoFocus(go, zoom, 0.01f));
	}

	private IEnumerator DoFocus( GameObject go, float zoom, float duration )
	{
		// Deferred to the end of the frame, so the target and zoom are recorded only then.
		yield return new WaitForEndOfFrame();

		m_currentZoomTarget = go;
		m_currentZoomAmount = zoom;

		Vector3 pos = m_transformToMove.transform.localPosition;

		// Only x and y come from the target's local position; the moved transform keeps its own z.
		pos.x = go.transform.localPosition.x;
		pos.y = go.transform.localPosition.y;

		foreach (var tween in HOTween.GetTweenersByTarget(m_2dCamera, true))
		{
			tween.Kill();
		}

		foreach (var tween in HOTween.GetTweenersByTarget(m_transformToMove, true))
		{
			tween.Kill();
		}

		HOTween.To(m_transformToMove, duration,
			new TweenParms().Prop( "localPosition", pos )
				.Ease( EaseType.EaseInOutQuad ));

		// The final zoom is the requested amount times the aspect base; for example, 2 with a base
		// of 0.8 tweens to 1.6.
		HOTween.To(m_2dCamera, duration,
			new TweenParms().Prop( "ZoomFactor", zoom * m_currentZoomBase )
				.Ease( EaseType.EaseInOutQuad ));
	}

	/// <summary>
	/// Always tweens over one second regardless of m_tweenDuration. Clearing the target means later
	/// orientation changes only reset the zoom factor.
	/// </summary>
	public void Return()
	{
		foreach (var tween in HOTween.GetTweenersByTarget(m_2dCamera, true))
		{
			tween.Kill();
		}

		foreach (var tween in HOTween.GetTweenersByTarget(m_transformToMove, true))
		{
			tween.Kill();
		}

		if( m_currentZoomTarget != null)
		{
			m_currentZoomTarget = null;
		}

		HOTween.To(m_transformToMove, 1,
			new TweenParms().Prop( "localPosition", Vector3.zero )
				.Ease( EaseType.EaseInOutQuad ));

		HOTween.To(m_2dCamera, 1,
			new TweenParms().Prop( "ZoomFactor", m_currentZoomBase )
				.Ease( EaseType.EaseInOutQuad ));
	}
	#endregion
}
