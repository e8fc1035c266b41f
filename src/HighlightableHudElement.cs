using UnityEngine;
using System. 	Collections;
using Utilities.SingletonPattern;

public class HighlightableHudElement : MonoBehaviour {

	[SerializeField]
	string m_hudElementTag;

	[SerializeField]
	Transform m_animateTransform;

	[SerializeField]
	tk2dUIItem m_uiItem;

	[SerializeField]
	GameObject m_maskPrefab;

	[SerializeField]
	FingerPointer.FingerPointDirection m_fingerDirection = FingerPointer.FingerPointDirection.UP;


	public void SetName( string newName ) 
	{
		OnDisable();
		m_hudElementTag = newName;
		ReRegister();
	}


	/// <summary>
	/// Handle on Enable.
	/// </summary>
	void OnEnable()
	{
		SingletonManager.Get<HighlightableUI>().RegisterElement( m_hudElementTag, this );
	}

	/// <summary>
	/// Handle on Disable.
	/// </summary>
	void OnDisable()
	{
		if(SingletonManager.Get<HighlightableUI>() != null)
			SingletonManager.Get<HighlightableUI>().DeRegisterElement( m_hudElementTag, this );
	}

	/// <summary>
	/// Res the register.
	/// </summary>
	public void ReRegister()
	{
		OnEnable();
	}

	/// <summary>
	/// Gets the animate transform.
	/// </summary>
	/// <returns>The animate transform.</returns>
	public Transform GetAnimateTransform()
	{
		return m_animateTransform == null ? transform : m_animateTransform;
	}

	/// <summary>
	/// Gets the point direction.
	/// </summary>
	/// <returns>The point direction.</returns>
	public FingerPointer.FingerPointDirection GetPointDirection()
	{
		return m_fingerDirection;
	}

	/// <summary>
	/// Gets the UI item.
	/// </summary>
	/// <returns>The UI item.</returns>
	public tk2dUIItem GetUIItem()
	{
		return m_uiItem;
	}

	/// <summary>
	/// Gets the mask prefab.
	/// </summary>
	/// <returns>The mask prefab.</returns>
	public GameObject GetMaskPrefab()
	{
		return m_maskPrefab;
	}
}
