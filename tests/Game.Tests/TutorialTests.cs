using System;
using GameScenes;
using GameUI.GameHub;
using Main;
using Main.Save;
using UnityEngine.StandIn;
using Utilities.SingletonPattern;
using Xunit;

// Level 1's board tutorial through the whole start, as the host plays it.
public class TutorialTests : IDisposable
{
	public TutorialTests()
	{
		TestGame.Fresh();
		BradenexGameObject.ServerUrl = GameServer.Start(0);
	}

	public void Dispose()
	{
		GameServer.Stop();
		BradenexGameObject.ServerUrl = null;
	}

	static bool Says(string text) { return ScreenDump.Lines().Exists(l => l.Contains("TutorialText: " + text)); }

	static void Click(string name)
	{
		Assert.True(UserInput.Click(name), name);
		Player.Run(5f);
	}

	[Fact]
	public void Level1sTutorialStepsOnContinueAndEndsWithThePromptedSwap()
	{
		GameStart.Boot();
		Player.Run(2f);
		Click("PlayButton");
		for (int i = 0; i < 6 && SingletonManager.Get<UICoordinator>().IsOpen<DialogueUI>(); i++)
			Click("ContinueButton");
		Click("LevelsButton");
		Click("Level1");
		Click("PlayButton");
		GameBoard board = SingletonManager.Get<GameFlowManager>().Board;
		Assert.True(Says("Welcome"));
		Click("TutorialContinue");
		Assert.True(Says("Swap two"));
		Click("TutorialContinue");
		Assert.False(board.IsInteractive());
		Assert.True(BoardInput.Swap(4, 5, 4, 4));
		Player.Run(3f);
		Assert.True(Says("Reach the target"));
		Click("TutorialContinue");
		Assert.False(SingletonManager.Get<BoardTutorialRunner>().GetIsTutorialRunning());
		Assert.True(board.IsInteractive());
		Assert.True(SingletonManager.Get<SaveSystem>().Data.GetIsTutorialComplete("tutorial_level01"));
	}
}
