/*
 * Writes the level name to a text label every frame. In debug mode it shows the current board's
 * asset name. Otherwise it fills the localised level format with a one-based number, so index 0
 * shows as 1.
 */
using UnityEngine;
using Utilities.SingletonPattern;

public class LevelLabel : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh m_textMesh;

	[SerializeField]
	private GameBoard m_board;

	[SerializeField]
	private bool m_isDebugLevelName;

	private void OnEnable()
	{
		Update();
	}

	private void Update()
	{
		if (m_isDebugLevelName)
		{
			m_textMesh.text = SingletonManager.Get<GameFlowManager>().CurrentBoard.name;
			m_textMesh.Commit();
			return;
		}
		m_textMesh.text = string.Format(SingletonManager.Get<ZalviZo.LanguageProvider>().GetNamedTextImmediate("level_name_format"), m_board.CurrentLevelIndex + 1);
		m_textMesh.Commit();
	}
}
