using System;
using System.Collections;
using System.IO;
using System.Reflection;
using GameScenes;
using Main;
using Main.CustomEvents;
using UnityEngine.StandIn;
using Utilities.SingletonPattern;

// Every test starts from here: a fresh data folder (GAME_DATA_DIR) and an engine and game with no objects,
// services or event receivers left from the test before.
public static class TestGame
{
	public static string Fresh()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Player.Reset();
		SingletonManager.Clear();
		var casters = (IDictionary)typeof(GameEventManager).GetField("m_gameEventBroadCasters", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		foreach (object caster in casters.Values)
			((IList)caster.GetType().GetField("m_receivers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(caster)).Clear();
		// The shop's product lists, coin wallet and listeners live in CommerceMethods' statics.
		foreach (FieldInfo field in typeof(Bradenex.CommerceMethods).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
		{
			if (field.GetValue(null) is IList list)
				list.Clear();
			else
				field.SetValue(null, null);
		}
		typeof(LoadAudioScene).GetField("m_audioSceneLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		return dir;
	}
}

// A test of the whole game as the host plays it: a fresh game on its own server stand-in.
public abstract class GameJobTest : IDisposable
{
	protected GameJobTest()
	{
		TestGame.Fresh();
		BradenexGameObject.ServerUrl = GameServer.Start(0);
	}

	public void Dispose()
	{
		GameServer.Stop();
		BradenexGameObject.ServerUrl = null;
	}

	protected static UICoordinator UI { get { return SingletonManager.Get<UICoordinator>(); } }
	protected static GameFlowManager Flow { get { return SingletonManager.Get<GameFlowManager>(); } }
	protected static LevelSessionData Session { get { return SingletonManager.Get<SessionData>().GetCurrentLevelSessionData(); } }

	protected const string Level1 = "\"m_potionPopCompletedTutorials\":{\"tutorial_level01\":true}";
	protected const string Won1 = "\"m_levelProgressPerRoom\":{\"0\":{\"HasWonLevel\":true},\"1\":{}}";

	protected static bool Shows(string text) { return ScreenDump.Lines().Exists(l => l.Contains(text)); }

	protected static void Click(string name, float seconds = 1f)
	{
		Xunit.Assert.True(UserInput.Click(name), name);
		Player.Run(seconds);
	}

	// From a save, through the hub, the level list and Play to the running board of a level (level 2 by default).
	protected static void PlayLevel(string save = Won1, string level = "Level2")
	{
		UnityEngine.PlayerPrefs.SetString("SaveGame", "{" + save + "}");
		UnityEngine.Random.InitState(7);
		Start();
		Click("LevelsButton");
		Click(level);
		Click("PlayButton");
		Player.Run(4f);
		Xunit.Assert.True(Flow.IsRunning);
	}

	// Plays found swaps (of pieces not in avoid, when there is one) until the round ends.
	protected static void PlayOut(string avoid, int moves = 40)
	{
		for (int i = 0; i < moves && Flow.IsRunning; i++)
			Swap(FindSwap(Flow.Board, true, avoid) ?? FindSwap(Flow.Board, true));
	}

	protected static void Swap(int[] m)
	{
		BoardInput.Swap(m[0], m[1], m[2], m[3]);
		Settle();
	}

	static PieceType T(GameBoard b, int x, int y) { GameBoardSpace s = b.Get(x, y); return s == null ? null : s.GetPieceType(); }

	static bool Line(GameBoard b, int x, int y, Func<int, int, PieceType> at)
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
	protected static int[] FindSwap(GameBoard b, bool want, string avoid = "-")
	{
		for (int x = 0; x < b.GetWidth(); x++)
			for (int y = 0; y < b.GetHeight(); y++)
				foreach (int[] d in new[] { new[] { 1, 0 }, new[] { 0, 1 } })
				{
					int x2 = x + d[0], y2 = y + d[1];
					if (T(b, x, y) == null || T(b, x2, y2) == null || T(b, x, y) == T(b, x2, y2) || !b.Get(x, y).GetActivePiece().IsSwappable() || !b.Get(x2, y2).GetActivePiece().IsSwappable()) continue;
					Func<int, int, PieceType> at = (i, j) => i == x && j == y ? T(b, x2, y2) : i == x2 && j == y2 ? T(b, x, y) : T(b, i, j);
					bool a = Line(b, x, y, at) && !avoid.Contains(at(x, y).name), c = Line(b, x2, y2, at) && !avoid.Contains(at(x2, y2).name);
					if ((a || c) == want) return new[] { x, y, x2, y2 };
				}
		return null;
	}

	// Runs frames, giving the server stand-in real time to answer, until done holds.
	protected static void Until(Func<bool> done)
	{
		for (int i = 0; i < 400 && !done(); i++)
		{
			Player.Step();
			System.Threading.Thread.Sleep(5);
		}
		Xunit.Assert.True(done());
	}

	// Runs frames until the board takes input again (the move, its cascades and refills are over).
	protected static void Settle()
	{
		for (int i = 0; i < 1800 && !Flow.Board.IsInteractive(); i++) Player.Step();
		Player.Run(0.5f);
	}

	// Boots, presses Play on the title screen and reads the intro's dialogue to its end.
	protected static void Start()
	{
		GameStart.Boot();
		Player.Run(2f);
		Click("PlayButton");
		Player.Run(3f);
		Xunit.Assert.True(UI.IsOpen<GameUI.GameHub.DialogueUI>());
		for (int i = 0; i < 6 && UI.IsOpen<GameUI.GameHub.DialogueUI>(); i++)
			Click("ContinueButton", 4f);
	}
}
