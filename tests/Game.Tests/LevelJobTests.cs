using System;
using System.Linq;
using GameScenes;
using GameUI;
using GameUI.GameHub;
using GameUI.InfoPopups;
using Levels;
using Main;
using UnityEngine;
using UnityEngine.StandIn;
using Utilities.SingletonPattern;
using Xunit;

// The level jobs through the built scenes, as the host plays them: hub, level list, pregame popup, board, popups.
public class LevelJobTests : GameJobTest
{
	static Currencies.CurrencyManager Wallet { get { return SingletonManager.Get<Currencies.CurrencyManager>(); } }
	static LevelReference Level(int i) { return SingletonManager.Get<LevelManager>().CurrentRoom.Levels[i]; }

	// Level 2 asks for more red than its moves can clear, so its play is lost whatever the board drops.
	static void LoseLevel2() { Resources.Load<BoardTemplate>("Levels/Level02").m_ruleData.m_harvestTargets[0].m_totalRequired = 99; }

	[Fact]
	public void PlaySetsUpTheBoardAndSwapsClearOrSwapBack()
	{
		PlayLevel();
		Assert.True(UI.IsOpen<PotionPopMinigame>());
		int[] m = FindSwap(Flow.Board, true);
		Assert.True(BoardInput.Swap(m[0], m[1], m[2], m[3]));
		Settle();
		Assert.Equal(1, Session.GetMoveCount());
		Assert.True(Session.GetScore() > 0);
		Assert.DoesNotContain(BoardInput.Lines(), l => l.Contains("."));
		// The harvest panel's rows show what is left of each target.
		foreach (string piece in new[] { "RedPiece", "GreenPiece" })
			Assert.True(Shows("HarvestMode/Targets/TargetRow(Clone)/Count: " + SingletonManager.Get<GUIGameInterface>().GetTrackerForHarvestable(Resources.Load<PieceType>("Pieces/" + piece)).GetRemaining() + " left"));
		var before = BoardInput.Lines();
		m = FindSwap(Flow.Board, false);
		BoardInput.Swap(m[0], m[1], m[2], m[3]);
		Settle();
		Assert.Equal(before, BoardInput.Lines());
		Assert.Equal(1, Session.GetMoveCount());
		Assert.True(Shows("Moves: Moves 14"));
	}

	[Fact]
	public void WinningGivesAStarAndMagicAndUnlocksTheNextLevel()
	{
		PlayLevel(Level1, "Level1");
		Assert.True(Level(1).IsLocked);
		PlayOut("-");
		Assert.True(Flow.HasWon);
		Player.Run(30f);
		Assert.Equal(15, Session.GetMoveCount());
		Assert.True(UI.IsOpen<WinLevelPopupUI>() && Shows("Star/Text: You earned a star"));
		Click("ContinueButton");
		Player.Run(3f);
		// The star is spent at once by the table task that waits for it (Table_SpendStar).
		Assert.Equal(0, Wallet.StarBalance);
		Assert.True(Resources.Load<Main.Rooms.Tasks.RoomTask>("Tasks/Task_RepairTable").TaskActionIndex > 0);
		Assert.True(Wallet.MagicBalance > 0 && Shows("Magic: " + Wallet.MagicBalance));
		Assert.True(Level(0).WasLevelWon);
		Assert.False(Level(1).IsLocked);
		Assert.False(UI.IsOpen<PotionPopMinigame>());
	}

	[Fact]
	public void LosingOpensOutOfMovesAndLeavingCostsAnEnergyAndOffersARetry()
	{
		// The level already holds 90 of its 100 mana: the play collects the 10 left, and the hub gets them all.
		LoseLevel2();
		PlayLevel(Won1.Replace("\"1\":{}", "\"1\":{\"ManaCollected\":90}"));
		PlayOut("RedPiece GreenPiece");
		Assert.True(Flow.HasLost);
		Player.Run(2f);
		Assert.True(UI.IsOpen<OutOfMovesPopupUI>() && Shows("Title: Out of Moves"));
		Click("CloseButton");
		Assert.True(UI.IsOpen<PregamePopupUI>() && Shows("PlayButton/Label: Retry"));
		Click("PlayButton");
		Player.Run(4f);
		Assert.Equal(4, Wallet.Energy);
		Assert.Equal(10, Wallet.MagicBalance);
		Assert.True(Flow.IsRunning);
		Assert.Equal(0, Session.GetMoveCount());
		// The retry's statistics are its own: the pieces it made are those on its board, and no hint was used.
		Assert.Equal(BoardInput.Lines().Sum(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length), Session.GetAllPiecesCreatedDuringRound().Values.Sum());
		Assert.False(Session.GetWereHintsUsedDuringLevel());
		// The retried board takes a swap, and quitting it costs one more energy, once.
		int[] m = FindSwap(Flow.Board, true);
		BoardInput.Swap(m[0], m[1], m[2], m[3]);
		Settle();
		Assert.Equal(1, Session.GetMoveCount());
		Click("SettingsButton");
		Click("QuitButton");
		Click("CloseButton", 3f);
		Assert.Equal(3, Wallet.Energy);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<PotionPopMinigame>());
	}

	[Fact]
	public void AHarvestLevelStartedAndLostIsSentToTheServerWithTheHarvestLeft()
	{
		LoseLevel2();
		PlayLevel();
		PlayOut("RedPiece GreenPiece");
		Player.Run(2f);
		Click("CloseButton");
		Click("CloseButton", 3f);
		Until(() => GameServer.Events.Exists(e => e.StartsWith("LevelLost")));
		Assert.Contains(GameServer.Events, e => e.StartsWith("LevelStarted {\"LevelIndex\":\"1\""));
		Assert.Contains(GameServer.Events, e => e.StartsWith("LevelLost {\"LevelIndex\":\"1\"") && e.Contains("\"HarvestLeft_RedPiece\"") && e.Contains("\"HarvestLeft_GreenPiece\""));
	}

	[Fact]
	public void SettingsOpensTheQuitPopupThatResumesOrQuitsForAnEnergy()
	{
		// Level 1 has no harvest targets: the lost level's telemetry must not stop on them.
		PlayLevel(Level1, "Level1");
		Click("SettingsButton");
		Assert.True(UI.IsOpen<QuitLevelPopupUI>() && Shows("QuitLevelPopupUI(Clone)/Title: Level 1"));
		Click("CloseButton");
		Assert.False(UI.IsOpen<QuitLevelPopupUI>());
		Assert.True(Flow.IsRunning);
		Click("SettingsButton");
		Click("QuitButton");
		Assert.True(Shows("LostLife/Text: -1 energy"));
		Click("CloseButton");
		Player.Run(3f);
		Assert.Equal(4, Wallet.Energy);
		Assert.False(UI.IsOpen<PotionPopMinigame>() || UI.IsOpen<QuitLevelPopupUI>());
	}
}
