/*
 * Shows, hides and sets text on the characters whose position matches a requested landscape or
 * portrait slot, and manages the shared continue button. ShowCharacter hides everything first when
 * the requested slots differ from the last call. HideAllCharacters stops this component's
 * coroutines, which also cancels a pending delayed reveal of the continue button.
 */
using ZalviZo;
using System.Collections;
using UnityEngine;

public class CharacterDisplayController : MonoBehaviour
{
	#region Fields
	[SerializeField]
	private Character[] m_characters;

	[SerializeField]
	private GameObject m_continueButton;

	[SerializeField]
	private float m_continueButtonDelay = 1.5f;

	private CharacterLandscapePositions m_lastLandscapePosition;

	private CharacterPortraitPositions m_lastPortraitPosition;

	private bool m_characterIsAlreadyShowing;

	#endregion

	#region Public Methods

	/// <summary>
	/// Every character whose position matches either mapped slot is shown, so two characters may
	/// appear for one call.
	/// </summary>
	public void ShowCharacter(
		bool continueButton,
		CharacterLandscapePositions landscapePosition,
		CharacterPortraitPositions portraitPosition)
	{
		if (m_characterIsAlreadyShowing)
		{
			if( m_lastLandscapePosition != landscapePosition
			|| m_lastPortraitPosition != portraitPosition)
			{
				HideAllCharacters();
			}
		}

		foreach ( Character c in m_characters )
		{
			if ( landscapePosition.ToCharacterPositions() == c.GetCharacterPosition()
			|| portraitPosition.ToCharacterPositions() == c.GetCharacterPosition() )
			{
				c.Show();
			}
		}

		// With no continue button it is hidden at once; otherwise it stays hidden for
		// m_continueButtonDelay seconds before appearing.
		if ( !continueButton )
		{
			m_continueButton.CustomActivate(continueButton );
		}
		else
		{
			m_continueButton.CustomActivate(false);
			StartCoroutine(ShowContinueButton());
		}

		m_characterIsAlreadyShowing = true;

		m_lastLandscapePosition = landscapePosition;
		m_lastPortraitPosition = portraitPosition;
	}

	public void HideAllCharacters()
	{
		StopAllCoroutines();

		foreach ( Character c in m_characters )
		{
			c.Hide();
		}

		m_continueButton.CustomActivate(false);
		m_characterIsAlreadyShowing = false;
	}

	private IEnumerator ShowContinueButton()
	{
		yield return new WaitForSeconds(m_continueButtonDelay);
		m_continueButton.CustomActivate(true );
	}

	public void SetText( string textToDisplay,
		CharacterLandscapePositions landscapePosition,
		CharacterPortraitPositions portraitPosition
		)
	{
		// Only characters matching either mapped slot get the text; the others keep whatever they
		// show.
		foreach ( Character c in m_characters )
		{

			if ( landscapePosition.ToCharacterPositions() == c.GetCharacterPosition()
						 || portraitPosition.ToCharacterPositions() == c.GetCharacterPosition() )
			{
				c.SetText( textToDisplay );
			}
		}
	}

	public void ClearText()
	{
		foreach ( Character c in m_characters )
		{
			c.SetText( string.Empty );
		}
	}
	#endregion

}
