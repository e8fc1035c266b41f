/*
 * Places a mask prefab over a board object while the tutorial highlights the board. It uses the
 * same instantiate, fade and destroy steps as the HUD mask display but positions the mask once
 * instead of tracking it. Subscriptions to the runner's board events are made on enable and
 * removed on disable when the runner exists.
 */
using UnityEngine;
using System.Collections;
using ZalviZo;
using Utilities.SingletonPattern;

public class PromptMoveMaskDisplay : MonoBehaviour {

	[SerializeField]
	Transform m_maskTransform;

	[SerializeField]
	float m_fadeTime;

	GameObject m_maskGameObject;


	/// <summary>
	/// Handle on Enable.
	/// </summary>
	void OnEnable()
	{
		if ( SingletonManager.Get<BoardTutorialRunner>() != null )
		{
			SingletonManager.Get<BoardTutorialRunner>().OnHighlightBoardStart += ShowMask;
			SingletonManager.Get<BoardTutorialRunner>().OnHighlightBoardComplete += HideMask;
			SingletonManager.Get<BoardTutorialRunner>().OnTutorialComplete += HideMask;
		}
	}

	/// <summary>
	/// Shows the mask.
	/// </summary>
	/// <param name="maskPrefab">Mask prefab.</param>
	void ShowMask( GameObject maskPrefab, GameObject focusOn ) 
	{
		Clear();
		// A null prefab only clears the previous mask; a non-null one requires focusOn to be
		// non-null as well.
		if ( maskPrefab != null ) 
		{
			m_maskGameObject = Fenlera.SpawningHelper.InstantiateUnderWithPrefabTransforms( maskPrefab, m_maskTransform );

			m_maskTransform.localPosition = focusOn.transform.position;
			m_maskGameObject.CustomActivate( true, 0.0f );
		}
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	void Clear() 
	{
		StopAllCoroutines();
		if ( m_maskGameObject != null )
		{
			Destroy( m_maskGameObject );
		}
	}

	/// <summary>
	/// Hides the mask.
	/// </summary>
	void HideMask() 
	{
		if ( gameObject.activeInHierarchy == true ) 
		{
			StartCoroutine( FadeMaskOut() );
		}
	}

	/// <summary>
	/// Fades the mask out.
	/// </summary>
	/// <returns>The mask out.</returns>
	IEnumerator FadeMaskOut()
	{
		if ( m_maskGameObject != null ) 
		{
			m_maskGameObject.CustomActivate( false, 0.0f );
			yield return new WaitForSeconds( 0.5f );
			// Fixed half-second wait before destroying, leaving time for the deactivation started
			// above.
			Destroy( m_maskGameObject );
		}

		yield return null;
	} 
	
	/// <summary>
	/// Handle on Disable.
	/// </summary>
	void OnDisable()
	{
		// Disabling destroys the mask at once, skipping the half-second fade.
		Clear();
		if ( SingletonManager.Get<BoardTutorialRunner>() != null )
		{
			SingletonManager.Get<BoardTutorialRunner>().OnHighlightBoardStart -= ShowMask;
			SingletonManager.Get<BoardTutorialRunner>().OnHighlightBoardComplete -= HideMask;
			SingletonManager.Get<BoardTutorialRunner>().OnTutorialComplete -= HideMask;
		}
	}
}
