/*
 * Shows and hides one tutorial character and its speech bubble, tracking a four-state show cycle
 * so repeated Show or Hide calls while already in, or moving toward, that state are ignored. Show
 * leaves the state at Showing and Hide at Hiding; only HandleShown and HandleHidden complete the
 * transition and raise OnShown or OnHidden. SetText writes styled text to the label and grows the
 * bubble background by however much taller the text renders than it did at enable time.
 */
using ZalviZo;
using System;
using UnityEngine;

public class Character : MonoBehaviour
{
	#region Enums
	private enum ShowStates
	{
		Showing,
		IsShown,
		Hiding,
		IsHidden
	}
	#endregion

	#region Fields
	public event Action<Character> OnShown;
	public event Action<Character> OnHidden;

	ShowStates m_currentShowState;

	[SerializeField]
	private CharacterPositions m_position;

	[SerializeField]
	private tk2dTextMesh m_label;

	[SerializeField]
	private tk2dSlicedSprite m_textBackground;

	[SerializeField]
	private GameObject m_characterGameObjectInScene;

	[SerializeField]
	private GameObject m_speechBubbleGameObject;

	[SerializeField]
	private Transform m_locationNode;

	/// <summary>
	/// Both heights are captured in OnEnable and serve as the baseline for resizing the background
	/// in SetText.
	/// </summary>
	private float m_textBackgroundStartingHeight;

	private float m_textMeshStartingHeight;
	#endregion

	#region Public Methods

	/// <summary>
	/// Reparents the scene character under the location node with zero offset and unit scale; it
	/// runs on enable and again on every Show.
	/// </summary>
	private void Spawn()
	{
		Vector3 scale = Vector3.one;

		if (m_characterGameObjectInScene != null)
		{
			m_characterGameObjectInScene.transform.parent = m_locationNode;
			m_characterGameObjectInScene.transform.localPosition = Vector3.zero;
			m_characterGameObjectInScene.transform.localScale = scale;
		}

	}

	/// <summary>
	/// Always starts hidden: both objects are deactivated and the state is set to IsHidden,
	/// whatever it was before.
	/// </summary>
	void OnEnable()
	{
		m_textBackgroundStartingHeight = m_textBackground.dimensions.y;
		m_textMeshStartingHeight = m_label.GetComponent<Renderer>().bounds.size.y;

		Spawn();

		if (m_characterGameObjectInScene != null)
		{
			m_characterGameObjectInScene.SetActive(false);
		}

		m_speechBubbleGameObject.SetActive(false);
		m_currentShowState = ShowStates.IsHidden;
	}

	public virtual void Show()
	{
		Spawn();

		if (m_currentShowState != ShowStates.IsShown && m_currentShowState != ShowStates.Showing)
		{
			m_currentShowState = ShowStates.Showing;

			// Clears any old text before the bubble fades in.
			SetText( string.Empty );

			if (m_characterGameObjectInScene != null)
			{
				m_characterGameObjectInScene.CustomActivate( true );
			}

			m_speechBubbleGameObject.CustomActivate(true, 0.5f);
		}
	}

	public virtual void Hide()
	{
		if ( m_currentShowState != ShowStates.IsHidden && m_currentShowState != ShowStates.Hiding )
		{
			m_currentShowState = ShowStates.Hiding;

			m_speechBubbleGameObject.CustomActivate(false);
			m_characterGameObjectInScene.CustomActivate(false, 0.25f);
		}
	}

	public void HandleShown()
	{
		m_currentShowState = ShowStates.IsShown;

		if ( OnShown != null )
		{
			OnShown(this);
		}
	}

	/// <summary>
	/// Clears the text before raising OnHidden, so a later Show starts from an empty bubble.
	/// </summary>
	public void HandleHidden()
	{
		SetText( string.Empty );
		m_currentShowState = ShowStates.IsHidden;

		if ( OnHidden != null )
		{
			OnHidden(this);
		}
	}

	public void SetText( string textToDisplay )
	{
		if ( textToDisplay != null )
		{
			m_label.inlineStyling = true;
			// Prefixes a styling code and swaps each "^RESET" marker for that same code, so text
			// after a reset goes back to the opening style.
			m_label.text = "^C000000FF" + textToDisplay.Replace("^RESET", "^C000000FF");
			m_label.Commit();

			float height = m_label.GetComponent<Renderer>().bounds.size.y;
			// The background grows by the text's extra height; for example, a 100-high background
			// with 20-high starting text becomes 130 when the text renders 50 high.
			m_textBackground.dimensions = new Vector2( m_textBackground.dimensions.x, m_textBackgroundStartingHeight + ( height - m_textMeshStartingHeight ) );
		}
		else
		{
			// A null string restores the original background height and empties the label.
			m_textBackground.dimensions = new Vector2( m_textBackground.dimensions.x, m_textBackgroundStartingHeight );
			m_label.text = string.Empty;
		}
	}

	public CharacterPositions GetCharacterPosition()
	{
		return m_position;
	}
	#endregion
}
