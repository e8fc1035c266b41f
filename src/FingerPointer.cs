/*
 * Drives a tutorial finger that loops a HOTween animation from a source object toward a target and
 * reports taps and drags made on its own tk2dUIItem. PromptMove, PointAtSpaceOnBoard and
 * HighlightButtonToPress each set the pointing state and then call ShowFingerPointing. That method
 * stores source, target, callback and loop type, picks one finger transform and starts the tween.
 * While enabled, a press starts the DragCalculator and a release ends it; drag positions tested
 * against the source-to-target direction fire OnDragComplete, and clicks fire OnTapComplete.
 * DoOrientationChange replays the stored prompt.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System;
using Utilities.SingletonPattern;

public class FingerPointer : MonoBehaviour {
	public enum FingerPointDirection {
		UP, DOWN, LEFT, RIGHT, NONE
	};

	/// <summary>
	/// PromptingMove and PromptingButtonPress are replayed by DoOrientationChange,
	/// HighlightingSpaceOnBoard makes ShowFingerPointing aim at the standard highlight transform,
	/// and NotPointing is set on enable, on disable and after a completed drag.
	/// </summary>
	enum PointingStates {
		NotPointing,

		PromptingMove,
		HighlightingSpaceOnBoard,

		HighlightingUI,
		PromptingButtonPress
	}

	[SerializeField]
	Transform m_fingerTipTransform_UP;

	[SerializeField]
	Transform m_fingerTipTransform_DOWN;

	[SerializeField]
	Transform m_fingerTipTransform_LEFT;

	[SerializeField]
	Transform m_fingerTipTransform_RIGHT;

	[SerializeField]
	Transform m_standardHighlightAnimationTransform;

	[SerializeField]
	DragCalculator m_dragCalculator;

	[SerializeField]
	float m_threshold;

	[SerializeField]
	tk2dUIItem m_uiItem;

	[SerializeField]
	LoopType m_promptMoveLoopType;

	[SerializeField]
	LoopType m_pressButtonLoopType;

	[SerializeField]
	LoopType m_highlightUILoopType;

	PointingStates m_currentState = PointingStates.NotPointing;
	Action OnTapComplete;
	Action OnDragComplete;

	GameObject m_sourceGameObject;
	Vector3 m_sourcePosition;

	GameObject m_targetGameObject;
	Vector3 m_targetPosition;

	LoopType m_loopType;
	string m_highlightableElementKey;


	//# Returns the finger transform for a given direction.
	Transform GetTransformForPointDirection( FingerPointDirection dir ) {
		// All four fingers are hidden first so at most one is visible after the call.
		m_fingerTipTransform_UP.gameObject.SetActive( false );
		m_fingerTipTransform_DOWN.gameObject.SetActive( false );
		m_fingerTipTransform_LEFT.gameObject.SetActive( false );
		m_fingerTipTransform_RIGHT.gameObject.SetActive( false );

		switch ( dir ) {
			case FingerPointDirection.UP:
				m_fingerTipTransform_UP.gameObject.SetActive( true );
				return m_fingerTipTransform_UP;

			case FingerPointDirection.DOWN:
				m_fingerTipTransform_DOWN.gameObject.SetActive( true );
				return m_fingerTipTransform_DOWN;

			case FingerPointDirection.LEFT:
				m_fingerTipTransform_LEFT.gameObject.SetActive( true );
				return m_fingerTipTransform_LEFT;

			case FingerPointDirection.RIGHT:
				m_fingerTipTransform_RIGHT.gameObject.SetActive( true );
				return m_fingerTipTransform_RIGHT;

			// NONE leaves every finger hidden but still returns a transform, so callers can
			// position and tween it without anything showing.
			case FingerPointDirection.NONE:
				return m_fingerTipTransform_RIGHT;

			default:
				m_fingerTipTransform_UP.gameObject.SetActive( true );
				return m_fingerTipTransform_UP;
		}
	}

	/// <summary>
	/// Handle on Enable.
	/// </summary>
	void OnEnable()
	{
		m_currentState = PointingStates.NotPointing;

		m_uiItem.OnDown += OnPress;
		m_uiItem.OnClick += HandleOnClick;
		m_uiItem.OnRelease += OnRelease;

		m_dragCalculator.OnDrag += HandleOnDrag;
	}

	/// <summary>
	/// Handle on Disable.
	/// </summary>
	void OnDisable()
	{
		m_currentState = PointingStates.NotPointing;

		// The tweens loop forever (Loops -1), so they must be killed explicitly or they keep
		// running after the pointer is disabled.
		Action<Transform> killTweens = delegate(Transform t)
		{
			foreach(Tweener tween in HOTween.GetTweenersByTarget(t, false))
			{
				tween.Kill();
			}
		};

		killTweens( m_fingerTipTransform_UP );
		killTweens( m_fingerTipTransform_DOWN );
		killTweens( m_fingerTipTransform_LEFT );
		killTweens( m_fingerTipTransform_RIGHT );

		m_uiItem.OnDown -= OnPress;
		m_uiItem.OnRelease -= OnRelease;
		m_uiItem.OnClick -= HandleOnClick;


		m_dragCalculator.EndDrag();
		m_dragCalculator.OnDrag -= HandleOnDrag;
	}

	/// <summary>
	/// Handles the on drag.
	/// </summary>
	/// <param name="touchLocation">Touch location.</param>
	void HandleOnDrag( Vector2 touchLocation )
	{
		// Converting to Vector2 drops z, so only the planar offset from the pointer's position,
		// which ShowFingerPointing set to the source position, is measured.
		Vector2 tl = transform.position;
		Vector2 startingPoint = touchLocation - tl;

		if ( startingPoint.magnitude > m_threshold )
		{	
			// The dot product of unit vectors is the cosine of the angle between them, so a drag
			// counts when within about 37 degrees of the source-to-target line in either
			// direction. Example: source (0,0), target (0,2), touch offset (0.5,2) normalizes to
			// about (0.24,0.97), giving a dot of 0.97, which passes.
			if ( ( Vector3.Dot( startingPoint.normalized, ( m_targetPosition - m_sourcePosition ).normalized ) > 0.8f ||
			       Vector3.Dot( startingPoint.normalized, ( m_targetPosition - m_sourcePosition ).normalized ) < -0.8f ))
			{
				if ( OnDragComplete != null )
				{
					OnDragComplete();
					m_currentState = PointingStates.NotPointing;
				}
			}
		}
	}

	/// <summary>
	/// Raises the press event.
	/// </summary>
	public void OnPress() {
		m_dragCalculator.StartDrag();
	}


	/// <summary>
	/// Raises the release event.
	/// </summary>
	public void OnRelease() {
		m_dragCalculator.EndDrag();
	}

	/// <summary>
	/// Handles the on click.
	/// </summary>
	void HandleOnClick() 
	{
		if ( OnTapComplete != null )
		{
			OnTapComplete();
		}
	}

	/// <summary>
	/// Prompts the move.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="target">Target.</param>
	public void PromptMove( GameObject source, GameObject target, Action onDragComplete ) {

		m_currentState = PointingStates.PromptingMove;
		ShowFingerPointing( source, target, FingerPointDirection.UP, onDragComplete, true, m_promptMoveLoopType );
	}

	/// <summary>
	/// Points at space on board.
	/// </summary>
	/// <param name="source">Source.</param>
	public void PointAtSpaceOnBoard( GameObject source, Action callback ) 
	{
		OnTapComplete = callback;

		m_currentState = PointingStates.HighlightingSpaceOnBoard;
		// The state must be set before ShowFingerPointing, because that method reads it to replace
		// the target with the standard highlight transform; the null drag callback means drags
		// never finish this prompt.
		ShowFingerPointing( source, source, FingerPointDirection.UP, null, true, m_highlightUILoopType );
	}

	/// <summary>
	/// Highlights the button to press.
	/// </summary>
	/// <param name="elementKey">Element key.</param>
	public void HighlightButtonToPress( string elementKey ) 
	{
		HighlightableHudElement element = SingletonManager.Get<HighlightableUI>().GetElement( elementKey );
		if ( element != null ) 
		{
			m_currentState = PointingStates.PromptingButtonPress;
			m_highlightableElementKey = elementKey;
			// Interaction is off, so the pointer's own collider is disabled during a button
			// prompt; the finger travels from the element toward its animate transform.
			ShowFingerPointing( element.gameObject, element.GetAnimateTransform().gameObject, element.GetPointDirection(), null, false, m_pressButtonLoopType );
		}

	}

	/// <summary>
	/// Shows the finger pointing.
	/// </summary>
	/// <param name="source">Source.</param>
	/// <param name="target">Target.</param>
	/// <param name="fpd">Fpd.</param>
	/// <param name="onDragComplete">On drag complete.</param>
	/// <param name="useInteraction">If set to <c>true</c> use interaction.</param>
	void ShowFingerPointing( GameObject source, GameObject target, FingerPointDirection fpd, Action onDragComplete, bool useInteraction, LoopType loopType ) 
	{
		m_sourceGameObject = source;
		m_targetGameObject = target;

		GetComponent<Collider>().enabled = useInteraction;
		OnDragComplete = onDragComplete;
		m_loopType = loopType;


		Transform finger = GetTransformForPointDirection( fpd );
		finger.transform.localPosition = Vector3.zero;

		m_sourcePosition = new Vector3( source.transform.position.x, source.transform.position.y, finger.position.z );
		transform.position = m_sourcePosition;

		if ( m_currentState == PointingStates.HighlightingSpaceOnBoard )
		{
			m_targetPosition = new Vector3( m_standardHighlightAnimationTransform.position.x, m_standardHighlightAnimationTransform.transform.position.y, finger.position.z );
		} else
		{
			m_targetPosition = new Vector3(target.transform.position.x, target.transform.position.y, finger.position.z);
		}

		foreach(Tweener tween in HOTween.GetTweenersByTarget(finger, false))
		{
			tween.Kill();
		}

		// When source and target coincide no tween starts and the finger stays still; otherwise it
		// moves for one second per loop, looping without end in the caller's loop type.
		if ( m_sourcePosition != m_targetPosition ) 
		{
			HOTween.To(finger, 1.0f, new TweenParms().Prop("position", m_targetPosition).Loops( -1, m_loopType).Ease(EaseType.EaseInOutCubic));
		}
	}

	/// <summary>
	/// Handles the orientation change.
	/// </summary>
	/// <param name="newOrientation">New orientation.</param>
	void HandleOrientationChange( UnityEngine.DeviceOrientation newOrientation )
	{
		StartCoroutine(DoOrientationChange());
	}

	/// <summary>
	/// Does the orientation change.
	/// </summary>
	/// <returns>The orientation change.</returns>
	IEnumerator DoOrientationChange()
	{
		// Two end-of-frame waits put the replay two frames after the orientation event, so
		// positions read then come from later frames.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if ( m_currentState == PointingStates.PromptingMove ) {
			ShowFingerPointing( m_sourceGameObject, m_targetGameObject, FingerPointDirection.UP, OnDragComplete, true, m_loopType );
		} else if ( m_currentState == PointingStates.PromptingButtonPress ) 
		{
			HighlightableHudElement element = SingletonManager.Get<HighlightableUI>().GetElement( m_highlightableElementKey );
			if ( element != null ) 
			{
				HighlightButtonToPress( m_highlightableElementKey );
			}
		}
	}
}
