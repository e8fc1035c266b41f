/*
 * Shows a mask prefab over the HUD element that the tutorial runner highlights and keeps it
 * following that element. On enable it subscribes to the runner, if one exists. ShowMask clears
 * any old mask and starts DoHighlight, which instantiates the element's mask under m_maskTransform
 * and moves that transform to the element every frame. HideMask stops the tracking, and
 * FadeMaskOut deactivates the mask and destroys it half a second later.
 */
using UnityEngine;
using System.Collections;
using ZalviZo;
using Utilities.SingletonPattern;

public class HighlightUIMaskDisplay : MonoBehaviour {

	[SerializeField]
	Transform m_maskTransform;

	[SerializeField]
	float m_fadeTime;

	/// <summary>
	/// The single live mask instance shared by DoHighlight, Clear and FadeMaskOut.
	/// </summary>
	GameObject m_maskGameObject;

	/// <summary>
	/// Handle on Enable.
	/// </summary>
	void OnEnable()
	{
		if ( SingletonManager.Get<BoardTutorialRunner>() != null )
		{
			SingletonManager.Get<BoardTutorialRunner>().OnHighlightElementStart += ShowMask;
			SingletonManager.Get<BoardTutorialRunner>().OnHighlightElementComplete += HideMask;
			SingletonManager.Get<BoardTutorialRunner>().OnTutorialComplete += HideMask;
		}
	}

	/// <summary>
	/// Shows the mask.
	/// </summary>
	/// <param name="elementName">Element name.</param>
	void ShowMask( string elementName ) 
	{
		Clear();
		StartCoroutine( DoHighlight( elementName ) );
	}


	/// <summary>
	/// Does the highlight.
	/// </summary>
	/// <returns>The highlight.</returns>
	/// <param name="elementName">Element name.</param>
	IEnumerator DoHighlight( string elementName ) 
	{
		HighlightableHudElement element = SingletonManager.Get<HighlightableUI>().GetElement( elementName );

		if ( element != null && element.GetMaskPrefab() != null )
		{
			m_maskGameObject = Fenlera.SpawningHelper.InstantiateUnderWithPrefabTransforms( element.GetMaskPrefab(), m_maskTransform );

			m_maskTransform.localPosition = element.transform.position;
			m_maskGameObject.CustomActivate( true, 0.0f );

			// The loop ends only through StopAllCoroutines in Clear or HideMask; the element is
			// looked up each frame so a re-registered instance is followed, and the mask stays put
			// while none is registered.
			while( true ) 
			{
				element = SingletonManager.Get<HighlightableUI>().GetElement( elementName );
				if ( element != null ) 
				{
					m_maskTransform.localPosition = element.transform.position;
				}
				yield return null;
			}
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
		StopAllCoroutines();
		// Unity cannot start a coroutine on an inactive object, so when inactive the mask is left
		// in place.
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
			Destroy( m_maskGameObject );
		} 
	}

	/// <summary>
	/// Handle on Disable.
	/// </summary>
	void OnDisable()
	{
		Clear();
		if ( SingletonManager.Get<BoardTutorialRunner>() != null )
		{
			SingletonManager.Get<BoardTutorialRunner>().OnHighlightElementStart -= ShowMask;
			SingletonManager.Get<BoardTutorialRunner>().OnHighlightElementComplete -= HideMask;
			SingletonManager.Get<BoardTutorialRunner>().OnTutorialComplete -= HideMask;
		}
	}


}
