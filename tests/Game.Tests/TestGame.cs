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

	protected static bool Shows(string text) { return ScreenDump.Lines().Exists(l => l.Contains(text)); }

	protected static void Click(string name, float seconds = 1f)
	{
		Xunit.Assert.True(UserInput.Click(name), name);
		Player.Run(seconds);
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
