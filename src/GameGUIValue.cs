/*
 * Shows one game value, chosen in the inspector, on a 2D Toolkit text label, polling the game
 * interface singleton every frame. The UpdateText overloads rebuild the cached string only when
 * the value differs from the one last shown. The label is rewritten and committed only then, so an
 * unchanged value costs no rebuild. OnEnable runs the same update at once, so the label is right
 * before the first frame.
 */
using UnityEngine;
using Utilities.SingletonPattern;

public class GameGUIValue : MonoBehaviour
{
	public enum ValueToDisplay
	{
		PlayerCurrentScore,
		NumberOfMovesRemaining,
		PlayerTargetScore,
		DigDepthTarget,
		DigDepthCurrent,
		DigDepthTargetCurrentCombo,
		NumberOfUnclearedPiecesRemaining,
		OrderTargetAndProgress,
		CommonMagic,
		CollectedMagicOverTotal
	}

	[SerializeField]
	private tk2dTextMesh m_label;

	[SerializeField]
	private ValueToDisplay m_valueToDisplay;

	/// <summary>
	/// Outer format; the two-value cases fill {0} and {1}, so a format such as "{0}/{1}" shows
	/// depth 3 of target 10 as "3/10".
	/// </summary>
	[SerializeField]
	private string m_format = "{0}";

	/// <summary>
	/// Null until the first update, so the first call formats even a zero that equals the default
	/// previous value.
	/// </summary>
	private string m_stringToDisplay;

	private int m_prevValue;

	private int m_prevSecondValue;

	private void OnEnable()
	{
		Update();
	}

	private bool UpdateText(int value)
	{
		if (m_stringToDisplay == null || value != m_prevValue)
		{
			m_stringToDisplay = string.Format(m_format, value);
			m_prevValue = value;
			return true;
		}
		return false;
	}

	private bool UpdateText(int value, int secondValue)
	{
		if (m_stringToDisplay == null || value != m_prevValue || secondValue != m_prevSecondValue)
		{
			m_stringToDisplay = string.Format(m_format, value, secondValue);
			m_prevValue = value;
			m_prevSecondValue = secondValue;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Formats the value with subFormat first, then places that text into the outer format.
	/// </summary>
	private bool UpdateText(int value, string subFormat)
	{
		if (m_stringToDisplay == null || value != m_prevValue)
		{
			m_stringToDisplay = string.Format(m_format, string.Format(subFormat, value));
			m_prevValue = value;
			return true;
		}
		return false;
	}

	private void Update()
	{
		bool textChanged = false;
		switch (m_valueToDisplay)
		{
		case ValueToDisplay.PlayerCurrentScore:
			// {0:n0} adds group separators and drops decimals, so 12345 shows as 12,345 in an
			// English culture.
			textChanged = UpdateText(SingletonManager.Get<GUIGameInterface>().GetCurrentScore(), "{0:n0}");
			break;
		case ValueToDisplay.PlayerTargetScore:
			textChanged = UpdateText(SingletonManager.Get<GUIGameInterface>().GetTargetScore(), "{0:n0}");
			break;
		case ValueToDisplay.NumberOfMovesRemaining:
			// Clamped so that running past the move limit shows 0, not a negative count.
			textChanged = UpdateText(Mathf.Max(SingletonManager.Get<GUIGameInterface>().GetMovesRemaining(), 0));
			break;
		case ValueToDisplay.DigDepthTarget:
			textChanged = UpdateText(SingletonManager.Get<GUIGameInterface>().GetDigTarget());
			break;
		case ValueToDisplay.DigDepthCurrent:
			textChanged = UpdateText(SingletonManager.Get<GUIGameInterface>().GetDigDepth());
			break;
		case ValueToDisplay.DigDepthTargetCurrentCombo:
			textChanged = UpdateText(SingletonManager.Get<GUIGameInterface>().GetDigDepth(), SingletonManager.Get<GUIGameInterface>().GetDigTarget());
			break;
		case ValueToDisplay.NumberOfUnclearedPiecesRemaining:
			textChanged = UpdateText(SingletonManager.Get<GUIGameInterface>().GetNumberOfUnclearedPieces());
			break;
		case ValueToDisplay.OrderTargetAndProgress:
			textChanged = UpdateText(SingletonManager.Get<GUIGameInterface>().GetOrderProgress(), SingletonManager.Get<GUIGameInterface>().GetOrderTarget());
			break;
		case ValueToDisplay.CommonMagic:
			textChanged = UpdateText(SingletonManager.Get<GUIGameInterface>().GetCommonMagic());
			// Fires the harvested-mana event whenever the shown magic changes, including on the
			// very first update.
			if (textChanged)
			{
				Main.CustomEvents.GameEventManager.FireEvent(new Main.CustomEvents.LevelEvent(Main.CustomEvents.LevelEvent.eLevelEvent.HarvestedMana));
			}
			break;
		case ValueToDisplay.CollectedMagicOverTotal:
		{
			LevelReference currentLevel = SingletonManager.Get<GameFlowManager>().CurrentLevel;
			if (currentLevel != null)
			{
				// Adds the session's common magic to the level's collected mana; the label keeps
				// its old text while there is no current level.
				textChanged = UpdateText((int)currentLevel.TotalCollectedMana + SingletonManager.Get<GUIGameInterface>().GetCommonMagic(), (int)currentLevel.TotalAvailableMana);
			}
			break;
		}
		}
		if (textChanged)
		{
			m_label.text = m_stringToDisplay;
			m_label.Commit();
		}
	}
}
