/*
 * Holds the in-game screen. The board display is shown while the screen is enabled and hidden
 * while it is disabled. SetUpGameUI passes the current board to every GameModeUI underneath,
 * including inactive ones, and then raises OnReset.
 */
using System;
using ZalviZo;
using UnityEngine;

public class GameScreen : MonoBehaviour {
    [SerializeField]
    private GameObject m_boardDisplay;

    [SerializeField]
    private GameBoard m_gameBoard;

    public BoardTemplate CurrentBoard { get { return m_gameBoard.CurrentBoard; } }
    
    public event Action OnReset;

    public void SetUpGameUI(BoardTemplate currentBoard) {
        // Inactive children are included so mode panels that are currently hidden can still be
        // switched on by SetUp.
        GameModeUI[] gameModes = gameObject.GetComponentsInChildren<GameModeUI>(true);

        foreach (var mode in gameModes) {
            mode.SetUp(currentBoard);
        }

        if (OnReset != null) {
            OnReset();
        }
    }


    private void OnEnable() {
        m_boardDisplay.SetActive(true);
    }

    private void OnDisable() {
        m_boardDisplay.SetActive(false);
    }
}
