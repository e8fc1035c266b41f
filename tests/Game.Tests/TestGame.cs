using System;
using System.Collections;
using System.IO;
using System.Reflection;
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
