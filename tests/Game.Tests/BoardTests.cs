using System.Collections.Generic;
using System.Reflection;
using GameScenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Utilities.SingletonPattern;
using Xunit;

public class BoardTests
{
	// The smallest world the board accepts: the board services, the Main services the board waits on, and
	// GameFlowManager with the mini-game; then a level set up and run as LevelEventManager.OnStartNewLevel does.
	static GameFlowManager Play(string level)
	{
		TestGame.Fresh();
		Random.InitState(7);
		Tk2dInput.Install();
		Scenes.Register("AudioScene_Mobile", () => { });
		Scenes.Register("Castle", () => { });
		Scenes.Register("BoardWorld", () =>
		{
			GameObject go = new GameObject("Services");
			Set(go.AddComponent<AssetArbitrator>(), "m_assetGroupBuiltIn", new[] { Resources.Load<AssetGroup>("AssetGroups/BoardAssets"), Resources.Load<AssetGroup>("AssetGroups/BoardPrefabs") });
			go.AddComponent<PoolManager>();
			go.AddComponent<ZalviZo.LanguageProvider>();
			go.AddComponent<LoadAudioScene>();
			go.AddComponent<InputLayerInterface>();
			Levels.LevelManager lm = go.AddComponent<Levels.LevelManager>();
			object combos = System.Activator.CreateInstance(typeof(Levels.LevelManager).GetNestedType("PotionPopCombos", BindingFlags.NonPublic), true);
			foreach (FieldInfo f in combos.GetType().GetFields()) f.SetValue(combos, 99);
			Set(lm, "m_comboSetup", combos);
			Set(lm, "m_roomData", Resources.Load<Rooms.Room>("Rooms/CastleRoom"));
			Set(go.AddComponent<ZalviZo.UIScreenManager>(), "m_uiRootLink", Link("UIScreenRoot"));
			BoardServices.Add(go);
			GameFlowManager flow = go.AddComponent<GameFlowManager>();
			Set(flow, "m_assetTable", Resources.Load<AssetSelectionTable>("Tables/PieceAssetTable"));
			Set(flow, "m_boardControllerGameObject", Link("BoardController"));
			Set(flow, "m_gameScreenLink", Link("GameScreen"));
			Set(flow, "m_potionPopMinigamePrefab", BoardPrefabs.BuildMiniGame());
		});
		SceneManager.LoadScene("BoardWorld");
		Player.Run(1f);
		GameFlowManager gfm = SingletonManager.Get<GameFlowManager>();
		Assert.True(gfm.IsReady);
		LevelReference lr = new LevelReference();
		Set(lr, "m_boardTemplate", Resources.Load<BoardTemplate>("Levels/" + level));
		gfm.SetLevelReference(lr);
		gfm.SetupBoard();
		gfm.RunLevel();
		Player.Run(2f);
		return gfm;
	}

	static Utilities.RuntimeLinking.RuntimeLink Link(string name) { return Resources.Load<Utilities.RuntimeLinking.RuntimeLink>("Links/Link_" + name); }

	static void Set(object o, string f, object v)
	{
		for (System.Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo fi = t.GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (fi != null) { fi.SetValue(o, v); return; }
		}
	}

	static PieceType T(GameBoard b, int x, int y) { GameBoardSpace s = b.Get(x, y); return s == null ? null : s.GetPieceType(); }

	static bool Line(GameBoard b, int x, int y, System.Func<int, int, PieceType> at)
	{
		PieceType t = at(x, y);
		int h = 1, v = 1;
		for (int i = x - 1; at(i, y) == t && i >= 0; i--) h++;
		for (int i = x + 1; at(i, y) == t && i < b.GetWidth(); i++) h++;
		for (int j = y - 1; at(x, j) == t && j >= 0; j--) v++;
		for (int j = y + 1; at(x, j) == t && j < b.GetHeight(); j++) v++;
		return t != null && (h >= 3 || v >= 3);
	}

	// The first neighbour swap that makes (or, with want=false, does not make) a line.
	internal static int[] FindSwap(GameBoard b, bool want, string avoid = "-")
	{
		for (int x = 0; x < b.GetWidth(); x++)
			for (int y = 0; y < b.GetHeight(); y++)
				foreach (int[] d in new[] { new[] { 1, 0 }, new[] { 0, 1 } })
				{
					int x2 = x + d[0], y2 = y + d[1];
					if (T(b, x, y) == null || T(b, x2, y2) == null || T(b, x, y) == T(b, x2, y2) || !b.Get(x, y).GetActivePiece().IsSwappable() || !b.Get(x2, y2).GetActivePiece().IsSwappable()) continue;
					System.Func<int, int, PieceType> at = (i, j) => i == x && j == y ? T(b, x2, y2) : i == x2 && j == y2 ? T(b, x, y) : T(b, i, j);
					bool a = Line(b, x, y, at) && !avoid.Contains(at(x, y).name), c = Line(b, x2, y2, at) && !avoid.Contains(at(x2, y2).name);
					if ((a || c) == want) return new[] { x, y, x2, y2 };
				}
		return null;
	}

	// Runs frames until the board takes input again (the move, its cascades and refills are over).
	internal static void Settle(GameFlowManager gfm)
	{
		for (int i = 0; i < 1800 && !gfm.Board.IsInteractive(); i++) Player.Step();
		Player.Run(0.5f);
	}

	static LevelSessionData Session { get { return SingletonManager.Get<SessionData>().GetCurrentLevelSessionData(); } }

	[Fact]
	public void MatchingSwapClearsScoresAndRefills()
	{
		GameFlowManager gfm = Play("Level01");
		int[] m = FindSwap(gfm.Board, true);
		Assert.True(BoardInput.Swap(m[0], m[1], m[2], m[3]));
		Settle(gfm);
		Assert.Equal(1, Session.GetMoveCount());
		Assert.True(Session.GetScore() > 0);
		Assert.DoesNotContain(BoardInput.Lines(), l => l.Contains("."));
	}

	[Fact]
	public void NonMatchingSwapSwapsBackAndCostsNoMove()
	{
		GameFlowManager gfm = Play("Level01");
		List<string> before = BoardInput.Lines();
		int[] m = FindSwap(gfm.Board, false);
		Assert.True(BoardInput.Swap(m[0], m[1], m[2], m[3]));
		Settle(gfm);
		Assert.Equal(before, BoardInput.Lines());
		Assert.Equal(0, Session.GetMoveCount());
		Assert.True(gfm.Board.IsInteractive());
	}

	static void Purple(GameBoard b, int x, int y) { b.Get(x, y).GetActivePiece().ChangeType(Resources.Load<PieceType>("Pieces/PurplePiece")); }

	[Fact]
	public void FourInLineMakesAStripeThatClearsItsLineWhenMatched()
	{
		GameFlowManager gfm = Play("Level01");
		GameBoard b = gfm.Board;
		foreach (int[] c in new[] { new[] { 0, 0 }, new[] { 1, 0 }, new[] { 3, 0 }, new[] { 2, 1 } })
			Purple(b, c[0], c[1]);
		BoardInput.Swap(2, 1, 2, 0);
		Settle(gfm);
		GameBoardSpace stripe = null;
		foreach (GameBoardSpace s in b.GetSpaces())
			if (s.GetPieceModification() != null && s.GetPieceType().name == "PurplePiece") stripe = s;
		Assert.StartsWith("Stripe", stripe.GetPieceModification().name);
		int sx = stripe.GetX(), sy = stripe.GetY(), dx = sx <= 4 ? 1 : -1, dy = sy < 7 ? 1 : -1;
		Purple(b, sx + dx, sy + dy);
		Purple(b, sx + 2 * dx, sy);
		int cleared = Session.GetTotalPiecesClearedDuringLevel();
		BoardInput.Swap(sx + dx, sy + dy, sx + dx, sy);
		Settle(gfm);
		Assert.True(Session.GetTotalPiecesClearedDuringLevel() - cleared >= 8);
		Assert.DoesNotContain(BoardInput.Lines(), l => l.Contains("PurplePiece+Stripe"));
	}

	static void PlayOut(GameFlowManager gfm, string avoid = "-")
	{
		for (int i = 0; i < 40 && gfm.IsRunning; i++)
		{
			int[] m = FindSwap(gfm.Board, true, avoid) ?? FindSwap(gfm.Board, true);
			BoardInput.Swap(m[0], m[1], m[2], m[3]);
			Settle(gfm);
		}
	}

	[Fact]
	public void ReachingTheTargetWinsAndTheLastHurrahSpendsTheMovesLeft()
	{
		GameFlowManager gfm = Play("Level01");
		PlayOut(gfm);
		Assert.True(gfm.HasWon);
		int moves = Session.GetMoveCount(), score = Session.GetScore();
		Assert.True(moves < 15);
		gfm.StartCoroutine(gfm.DoLastHurrah());
		Player.Run(30f);
		Assert.Equal(15, Session.GetMoveCount());
		Assert.True(Session.GetScore() > score);
		Assert.True(gfm.Board.IsInteractive());
	}

	[Fact]
	public void RunningOutOfMovesLoses()
	{
		GameFlowManager gfm = Play("Level02");
		PlayOut(gfm, "RedPiece GreenPiece");
		Assert.True(gfm.HasLost);
		Assert.Equal(15, Session.GetMoveCount());
	}
}

