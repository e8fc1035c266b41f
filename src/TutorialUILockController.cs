/*
 * Locks the tutorial UI under this object so only the element being highlighted can be pressed. On
 * tutorial start every child collider is disabled through InputLayerInterface. On each highlight
 * start a coroutine unlocks the collider whose tk2dUIItem matches the named element, and on
 * highlight completion that collider is locked again. On tutorial completion all colliders are
 * enabled. Subscriptions are made in Start and removed in OnDestroy, so events still arrive while
 * the object is inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utilities.SingletonPattern;

public class TutorialUILockController : MonoBehaviour {

	[SerializeField]
	bool m_debug;

	bool m_isAllLocked = false;

	string m_uiHighlighedElement;

	void Start() 
	{
		// Start assumes the runner already exists; unlike OnDestroy it does not check for null.
		SingletonManager.Get<BoardTutorialRunner>().OnTutorialStart += HandleTutorialStart;
		SingletonManager.Get<BoardTutorialRunner>().OnHighlightElementStart += HandleHighlightUIStart;
		SingletonManager.Get<BoardTutorialRunner>().OnHighlightElementComplete += HandleHighlightUIComplete;
		SingletonManager.Get<BoardTutorialRunner>().OnTutorialComplete += HandleTutorialComplete;
	}

	void HandleTutorialStart()
	{
		LockAll();
	}

	void HandleHighlightUIStart( string elementName ) 
	{
		// Coroutines cannot start on an inactive object, and the name is then not stored, so the
		// completion handler has nothing to relock.
		if ( gameObject.activeInHierarchy == true ) 
		{
			m_uiHighlighedElement = elementName;
			StartCoroutine( KeepUIElementHighlighted( m_uiHighlighedElement ) );
		}
	}

	/// <summary>
	/// Keeps the user interface element highlighted.
	/// </summary>
	/// <returns>The user interface element highlighted.</returns>
	/// <param name="elementName">Element name.</param>
	IEnumerator KeepUIElementHighlighted( string elementName ) 
	{
		// Keep highlight the element the tutorial runner suggests should be highlighted.
		HighlightableHudElement previous = null;
		// Polls every frame because the named element may register later or be replaced by another
		// instance under the same name; it reads the field, not the parameter.
		while ( true ) 
		{
			HighlightableHudElement element = SingletonManager.Get<HighlightableUI>().GetElement( m_uiHighlighedElement );
			// When a new instance appears, the previous one is relocked before the new one is
			// unlocked, so only one stays usable.
			if ( element != null && element != previous ) 
			{
				if ( previous != null )
				{
					LockElement( previous );
				}
				previous = element;
				UnlockElement( element );
			}
			yield return null;
		}
	}

	/// <summary>
	/// Handles the highlight UI complete.
	/// </summary>
	void HandleHighlightUIComplete()
	{
		// Polling stops first so it cannot unlock the element again after it is relocked below.
		StopAllCoroutines();
		if ( string.IsNullOrEmpty( m_uiHighlighedElement ) == false )
		{
			HighlightableHudElement element = SingletonManager.Get<HighlightableUI>().GetElement( m_uiHighlighedElement );
			m_uiHighlighedElement = null;
			if ( element != null )
			{
				LockElement( element );
			}
		}
	}

	/// <summary>
	/// Handles the tutorial complete.
	/// </summary>
	void HandleTutorialComplete()
	{
		UnlockAll();
	}

	/// <summary>
	/// Lock all UI elements.
	/// </summary>
	public void LockAll()
	{
		m_isAllLocked = true;
		// Passing true includes colliders on inactive children, so they are locked too.
		Collider[] colliders = GetComponentsInChildren<Collider>( true );
		foreach( var col in colliders )
		{
			SingletonManager.Get<InputLayerInterface>().DisableCollider( col, m_debug );
		}
	}

	/// <summary>
	/// Unlocks the element.
	/// </summary>
	/// <param name="element">Element.</param>
	private void UnlockElement( HighlightableHudElement element ) 
	{
		Collider[] colliders = GetComponentsInChildren<Collider>( true );

		foreach( var col in colliders )
		{
			if ( element != null && element.GetUIItem() != null )
			{
				// Colliders without a tk2dUIItem yield null, which never matches because the
				// element's item was checked non-null.
				if ( ((tk2dUIItem)col.GetComponent( typeof(tk2dUIItem) )) == element.GetUIItem() )
				{
					SingletonManager.Get<InputLayerInterface>().EnableCollider( col, m_debug );
				}
			}
		}
	}

	/// <summary>
	/// Locks the element.
	/// </summary>
	/// <param name="element">Element.</param>
	private void LockElement( HighlightableHudElement element ) 
	{
		Collider[] colliders = GetComponentsInChildren<Collider>( true );

		foreach( var col in colliders )
		{
			if ( element != null && element.GetUIItem() != null )
			{
				tk2dUIItem ui = (tk2dUIItem)col.GetComponent( typeof(tk2dUIItem) );
				if ( ui == element.GetUIItem() )
				{
					SingletonManager.Get<InputLayerInterface>().DisableCollider( col, m_debug );
				}
			}
		}
	}

	/// <summary>
	/// Unlock all UI elements. 
	/// </summary>
	public void UnlockAll()
	{
		m_isAllLocked = false;
		Collider[] colliders = GetComponentsInChildren<Collider>( true );
		foreach( var col in colliders )
		{
			SingletonManager.Get<InputLayerInterface>().EnableCollider( col, m_debug );
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		if ( SingletonManager.Get<BoardTutorialRunner>() != null )
		{
			SingletonManager.Get<BoardTutorialRunner>().OnTutorialStart -= HandleTutorialStart;
			SingletonManager.Get<BoardTutorialRunner>().OnHighlightElementStart -= HandleHighlightUIStart;
			SingletonManager.Get<BoardTutorialRunner>().OnHighlightElementComplete -= HandleHighlightUIComplete;
			SingletonManager.Get<BoardTutorialRunner>().OnTutorialComplete -= HandleTutorialComplete;
		}
	}
}
