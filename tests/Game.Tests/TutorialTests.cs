using System;
using GameScenes;
using GameUI.GameHub;
using Main;
using Main.Save;
using UnityEngine.StandIn;
using Utilities.SingletonPattern;
using Xunit;

// Level 1's board tutorial through the whole start, as the host plays it.
public class TutorialTests : GameJobTest
{
	static bool Says(string text) { return ScreenDump.Lines().Exists(l => l.Contains("TutorialText: " + text)); }

	[Fact]
	public void Level1sTutorialStepsOnContinueAndEndsWithThePromptedSwap()
	{
		UnityEngine.Random.InitState(7);
		Start();
		Click("LevelsButton", 5f);
		Click("Level1", 5f);
		Click("PlayButton", 5f);
		GameBoard board = SingletonManager.Get<GameFlowManager>().Board;
		Assert.True(Says("Welcome"));
		// Quitting ends the tutorial; the next play starts it again, and settings closed goes on with that one.
		Click("SettingsButton");
		Click("QuitButton");
		Click("CloseButton", 3f);
		Assert.False(SingletonManager.Get<BoardTutorialRunner>().GetIsTutorialRunning());
		Click("LevelsButton", 5f);
		Click("Level1", 5f);
		Click("PlayButton", 5f);
		Assert.True(Says("Welcome"));
		Click("SettingsButton");
		Click("CloseButton", 3f);
		Click("TutorialContinue", 5f);
		Assert.True(Says("Swap two"));
		Click("TutorialContinue", 5f);
		Assert.False(board.IsInteractive());
		Assert.True(BoardInput.Swap(4, 5, 4, 4));
		Player.Run(3f);
		Assert.True(Says("Reach the target"));
		Click("TutorialContinue", 5f);
		Assert.False(SingletonManager.Get<BoardTutorialRunner>().GetIsTutorialRunning());
		Assert.True(board.IsInteractive());
		Assert.True(SingletonManager.Get<SaveSystem>().Data.GetIsTutorialComplete("tutorial_level01"));
	}
}
