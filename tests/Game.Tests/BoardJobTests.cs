using System;
using System.Collections.Generic;
using System.Linq;
using GameScenes;
using GameUI.InfoPopups;
using UnityEngine;
using UnityEngine.StandIn;
using Utilities.SingletonPattern;
using Xunit;

// The board's jobs through the built scenes, as the host plays them: each mode's own rule and panel, specials and
// their combinations, the cauldron's reactions, blockers and the counting bomb, the shuffle and the hint.
public class BoardJobTests : GameJobTest
{
	static readonly string[] Colours = { "RedPiece", "GreenPiece", "BluePiece", "YellowPiece", "OrangePiece", "PurplePiece" };

	// A save with the levels before level n won, so level n is the next to play.
	static string Won(int n)
	{
		return "\"m_levelProgressPerRoom\":{" + string.Concat(Enumerable.Range(0, n).Select(i => "\"" + i + "\":{\"HasWonLevel\":true},")) + "\"" + n + "\":{}}";
	}

	static GUIGameInterface Gui { get { return SingletonManager.Get<GUIGameInterface>(); } }

	static string At(int x, int y)
	{
		GameBoardSpace s = Flow.Board.Get(x, y);
		return s == null || s.GetActivePiece() == null ? null : s.GetPieceType().name;
	}

	static void Put(int x, int y, string piece) { Flow.Board.Get(x, y).GetActivePiece().ChangeType(Resources.Load<PieceType>("Pieces/" + piece)); }

	static int Count(string what) { return BoardInput.Lines().Sum(l => l.Split(' ').Count(c => c.Contains(what))); }

	// Lays out n of a piece in a row from (x, y) that the move of its last cell's upper neighbour down completes (the
	// pieces around made other), and makes that move.
	static void MatchRow(string piece, int n = 3, int x = 0, int y = 0)
	{
		int m = x + n - 1;
		string other = Colours.First(c => c != piece && c != At(m - 1, y + 1) && c != At(m + 1, y + 1) && c != At(m, y + 2));
		for (int i = x - 1; i <= m + 1; i++)
			foreach (int j in new[] { y - 1, y, y + 1 })
				if (At(i, j) == piece)
					Put(i, j, other);
		for (int i = x; i < m; i++)
			Put(i, y, piece);
		Put(m, y + 1, piece);
		Swap(new[] { m, y + 1, m, y });
	}

	[Fact]
	public void FourInARowMakesAStripeThatClearsItsLineAndTwoSpecialsSwappedFireTheirCombination()
	{
		PlayLevel();
		GameBoard b = Flow.Board;
		MatchRow("PurplePiece", 4);
		GameBoardSpace stripe = b.GetSpaces().Cast<GameBoardSpace>().First(s => s.GetPieceModification() != null && s.GetPieceType().name == "PurplePiece");
		Assert.StartsWith("Stripe", stripe.GetPieceModification().name);
		int sx = stripe.GetX(), sy = stripe.GetY(), dx = sx <= 4 ? 1 : -1, dy = sy < 7 ? 1 : -1;
		Put(sx + dx, sy + dy, "PurplePiece");
		Put(sx + 2 * dx, sy, "PurplePiece");
		int cleared = Session.GetTotalPiecesClearedDuringLevel();
		Swap(new[] { sx + dx, sy + dy, sx + dx, sy });
		Assert.True(Session.GetTotalPiecesClearedDuringLevel() - cleared >= 8);
		Assert.DoesNotContain(BoardInput.Lines(), l => l.Contains("PurplePiece+Stripe"));

		// A stripe swapped with a bomb makes no line; their combination clears three rows and three columns.
		b.Get(3, 3).GetActivePiece().SetModification(Resources.Load<PieceModification>("Modifications/StripeHorizontalMod"));
		b.Get(4, 3).GetActivePiece().SetModification(Resources.Load<PieceModification>("Modifications/BombMod"));
		int moves = Session.GetMoveCount();
		cleared = Session.GetTotalPiecesClearedDuringLevel();
		Swap(new[] { 3, 3, 4, 3 });
		Assert.Equal(moves + 1, Session.GetMoveCount());
		Assert.True(Session.GetTotalPiecesClearedDuringLevel() - cleared >= 30);
	}

	[Fact]
	public void ClearLevelShowsItsSpacesLeftAndMatchingAWebbedPieceFreesIt()
	{
		PlayLevel(Won(2), "Level3");
		Assert.True(Shows("ClearMode/Uncleared: Uncleared 16") && Shows("ClearMode/Moves: Moves 25"));
		MatchRow("RedPiece", 3, 2, 3);
		Assert.InRange(Gui.GetNumberOfUnclearedPieces(), 0, 13);
		Assert.True(Shows("ClearMode/Uncleared: Uncleared " + Gui.GetNumberOfUnclearedPieces()));
		// A web holds its piece in place until the piece is matched.
		Assert.Equal(2, Count("+WebBlocker"));
		GameBoardSpace web = Flow.Board.GetSpaces().Cast<GameBoardSpace>().First(c => c.GetActivePiece() != null && c.GetActivePiece().GetBehaviourModificationOriginal() != null);
		MatchRow("GreenPiece", 3, web.GetX(), web.GetY());
		Assert.Equal(1, Count("+WebBlocker"));
		Assert.Equal("GreenPiece", At(web.GetX(), web.GetY()));
		// An L of five (three along row 1 turning up column 3) hits the rock under its corner once, as one line would.
		for (int x = 0; x < 8; x++)
			for (int y = 0; y < 8; y++)
				if (At(x, y) != null && At(x, y) != "RockPiece")
					Put(x, y, Colours[(5 * x + 4 * y) % 6]);
		foreach (int[] c in new[] { new[] { 1, 1 }, new[] { 2, 1 }, new[] { 3, 2 }, new[] { 3, 3 }, new[] { 4, 1 } })
			Put(c[0], c[1], "RedPiece");
		Swap(new[] { 4, 1, 3, 1 });
		Assert.Equal("RockPiece", At(3, 0));
		Assert.Equal(1, Flow.Board.Get(3, 0).GetActivePiece().GetHealth());
		// Two bombs swapped blast each space within two once: the rock three away keeps one of its two hits.
		Flow.Board.Get(3, 1).GetActivePiece().SetModification(Resources.Load<PieceModification>("Modifications/BombMod"));
		Flow.Board.Get(3, 2).GetActivePiece().SetModification(Resources.Load<PieceModification>("Modifications/BombMod"));
		Swap(new[] { 3, 2, 3, 1 });
		Assert.Equal("RockPiece", At(4, 0));
		Assert.Equal(1, Flow.Board.Get(4, 0).GetActivePiece().GetHealth());
	}

	[Fact]
	public void TheCountingBombLosesTheLevelWhenItsCountRunsOut()
	{
		PlayLevel(Won(2), "Level3");
		// Lines far from the bomb, on the top rows, while it counts down from 15.
		int played = 0;
		for (; played < 20 && Flow.IsRunning; played++)
			MatchRow(Colours[played % 6], 3, 4, 6);
		Assert.True(Flow.HasLost && Session.GetDidRoundEndBecauseBombExploded());
		Assert.Equal(15, played);
		Player.Run(3f);
		Assert.True(UI.IsOpen<OutOfMovesPopupUI>());
	}

	[Fact]
	public void DigLevelShowsItsDepthAndIsWonAtItsTargetDepth()
	{
		PlayLevel(Won(3), "Level4");
		Assert.True(Shows("DigMode/Depth: Depth 0/2"));
		bool shownDeeper = false;
		// Lines on row 2 break the soil under them; a row 1 without soil pushes the board up a level.
		for (int i = 0; i < 12 && Flow.IsRunning; i++)
		{
			MatchRow(Colours[i % 6], 3, new[] { 0, 3, 5 }[i % 3], 2);
			shownDeeper |= Shows("DigMode/Depth: Depth 1/2");
		}
		Assert.True(Flow.HasWon && shownDeeper);
		Assert.True(Gui.GetDigDepth() >= 2);
	}

	[Fact]
	public void OrderedLevelTakesItsOrdersInTurnAndShowsTheNext()
	{
		PlayLevel(Won(4), "Level5");
		Func<string> next = () => Flow.MiniGame.GetComponentsInChildren<HarvestTypeDetails>()[0].transform.Find("Icon").GetComponent<tk2dSprite>().CurrentSprite.name;
		Assert.True(Shows("Orders: Orders 0/3"));
		Assert.Equal(3, Flow.MiniGame.GetComponentsInChildren<HarvestTypeDetails>().Length);
		Assert.Equal("piece_blue", next());
		// Red is the second order: a red line before the blue one takes nothing.
		MatchRow("RedPiece");
		Assert.True(Shows("Orders: Orders 0/3"));
		MatchRow("BluePiece");
		Assert.True(Shows("Orders: Orders 1/3"));
		Assert.Equal("piece_red", next());
	}

	[Fact]
	public void EndlessLevelPlaysOnPastTheMovesOfEveryOtherMode()
	{
		PlayLevel(Won(5), "Level6");
		PlayOut("-", 30);
		Assert.True(Flow.IsRunning);
		Assert.Equal(30, Session.GetMoveCount());
		Assert.True(Shows("GameScreen/Score: Score " + Session.GetScore().ToString("n0")));
	}

	[Fact]
	public void ThreeMatchesOfAColourInARowRunItsCauldronReactionAndWhiteSpinsTheWinterSpecial()
	{
		PlayLevel(Won(5), "Level6");
		// Red's reaction gives back three moves.
		for (int i = 0; i < 3; i++)
			MatchRow("RedPiece");
		Assert.Equal(0, Session.GetMoveCount());
		// White's spinner has one chance: two rainbows on the board.
		int rainbows = Count("RainbowPiece");
		for (int i = 0; i < 3; i++)
			MatchRow("WhitePiece");
		Assert.Equal(1, Session.GetWinterComboRewards()["Rainbows_2"]);
		Assert.Equal(rainbows + 2, Count("RainbowPiece+RainbowMod"));
		// Blue's reaction clears the blockers on the board.
		Put(7, 7, "RockPiece");
		for (int i = 0; i < 3; i++)
			MatchRow("BluePiece");
		Assert.Equal(0, Count("RockPiece"));
	}

	[Fact]
	public void GatherLevelCountsTheColourGatheredAndAwardsEveryTierReached()
	{
		// The purple cauldron's magic is set to none, so the magic counted is the tiers' and the board's.
		Resources.Load<ComboHarvestable>("Combos/PurpleCombo").Set("m_regularComboEffectiveness", 0).Set("m_superComboEffectiveness", 0);
		PlayLevel(Won(6), "Level7");
		Assert.True(Shows("Gathered: Gathered 0"));
		// The panel was awake when the board set it up: its target icon is laid out in its grid.
		Assert.NotEqual(Vector3.zero, Flow.MiniGame.GetComponentInChildren<GatherDetailsItem>().transform.localPosition);
		int magic = SingletonManager.Get<Currencies.CurrencyManager>().MagicBalance;
		PlayOut("RedPiece GreenPiece BluePiece YellowPiece OrangePiece", 1);
		Assert.False(Shows("Gathered: Gathered 0"));
		PlayOut("RedPiece GreenPiece BluePiece YellowPiece OrangePiece");
		Assert.True(Flow.HasWon);
		Player.Run(30f);
		Click("ContinueButton", 5f);
		// The tiers give 10 and 25 magic and 5 coins, besides the magic (blue) collected on the board.
		Assert.True(Shows("Coins: 1005"));
		Assert.Equal(magic + 35 + (int)SingletonManager.Get<Levels.LevelManager>().CurrentRoom.Levels[6].TotalCollectedMana, SingletonManager.Get<Currencies.CurrencyManager>().MagicBalance);
	}

	[Fact]
	public void SettingsOpenedWhilePiecesMoveHoldThemUntilClosed()
	{
		PlayLevel();
		int[] m = FindSwap(Flow.Board, true);
		BoardInput.Swap(m[0], m[1], m[2], m[3]);
		Func<bool> moving = () => Flow.Board.GetSpaces().Cast<GameBoardSpace>().Any(s => s.GetActivePiece() != null && s.GetActivePiece().transform.position != s.transform.position);
		for (int i = 0; i < 90 && !moving(); i++)
			Player.Step();
		Click("SettingsButton");
		Assert.True(UI.IsOpen<QuitLevelPopupUI>() && moving());
		Click("CloseButton");
		Settle();
		Assert.Equal(1, Session.GetMoveCount());
		Assert.DoesNotContain(BoardInput.Lines(), l => l.Contains("."));
	}

	[Fact]
	public void AMoveThatLeavesTheBoardStuckShufflesIt()
	{
		PlayLevel();
		GameBoard b = Flow.Board;
		// A board with no move (colour (5x + 4y) mod 6) but one: (2,6) up to (2,7) lines three up along the top row.
		for (int x = 0; x < 8; x++)
			for (int y = 0; y < 8; y++)
				Put(x, y, Colours[(5 * x + 4 * y) % 6]);
		string stuck = Colours[(5 * 2 + 4 * 6) % 6];
		Put(0, 7, "RedPiece");
		Put(1, 7, "RedPiece");
		Put(2, 6, "RedPiece");
		Put(2, 7, stuck);
		Swap(new[] { 2, 6, 2, 7 });
		Assert.Equal(1, Session.GetMoveCount());
		Assert.NotNull(FindSwap(b, true));
		Assert.Contains(Enumerable.Range(0, 8 * 7), i => At(i % 8, i / 8) != Colours[(5 * (i % 8) + 4 * (i / 8)) % 6]);
	}

	[Fact]
	public void ATurnFinishesOnABoardWithNoComboTracker()
	{
		PlayLevel();
		Kit.Set(Flow.Board, "m_comboTracker", null);
		List<string> thrown = new List<string>();
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) thrown.Add(text); };
		Application.logMessageReceived += log;
		Swap(FindSwap(Flow.Board, true));
		Application.logMessageReceived -= log;
		Assert.Empty(thrown);
		Assert.Equal(1, Session.GetMoveCount());
	}

	[Fact]
	public void AHintBumpsAMoveOnceTheNewBoardHasBeenIdleFiveSeconds()
	{
		PlayLevel();
		List<GameBoardSpace> bumped = new List<GameBoardSpace>();
		for (int i = 0; i < 150 && bumped.Count == 0; i++)
		{
			Player.Step();
			bumped = Flow.Board.GetSpaces().Cast<GameBoardSpace>().Where(s => s.GetActivePiece().GetComponent<Animation>().IsPlaying("PieceBump")).ToList();
		}
		Assert.Equal(0, Session.GetMoveCount());
		Assert.Equal(2, bumped.Count);
		Assert.Equal(1, Math.Abs(bumped[0].GetX() - bumped[1].GetX()) + Math.Abs(bumped[0].GetY() - bumped[1].GetY()));
	}
}
