using System.Collections.Generic;
using System.Reflection;
using GameScenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Utilities.SingletonPattern;
using Xunit;
using Xunit.Abstractions;

public class BoardTests
{
	readonly ITestOutputHelper m_out;
	public BoardTests(ITestOutputHelper o) { m_out = o; }

	// The smallest world the board accepts: the board services, the Main services the board waits on, and
	// GameFlowManager with the mini-game; then a level set up and run as LevelEventManager.OnStartNewLevel does.
	static GameFlowManager Play(string level)
	{
		TestGame.Fresh();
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
			Set(go.AddComponent<ZalviZo.UIScreenManager>(), "m_uiRootLink", Resources.Load<Utilities.RuntimeLinking.RuntimeLink>("Links/Link_" + "UIScreenRoot"));
			BoardServices.Add(go);
			GameFlowManager flow = go.AddComponent<GameFlowManager>();
			Set(flow, "m_assetTable", Resources.Load<AssetSelectionTable>("Tables/PieceAssetTable"));
			Set(flow, "m_boardControllerGameObject", Resources.Load<Utilities.RuntimeLinking.RuntimeLink>("Links/Link_" + "BoardController"));
			Set(flow, "m_gameScreenLink", Resources.Load<Utilities.RuntimeLinking.RuntimeLink>("Links/Link_" + "GameScreen"));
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

	static void Set(object o, string f, object v)
	{
		for (System.Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo fi = t.GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (fi != null) { fi.SetValue(o, v); return; }
		}
	}

	[Fact]
	public void Scratch()
	{
		int n = 0;
		Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception && n++ < 3) m_out.WriteLine(c + "\n" + st); };
		GameFlowManager gfm = Play("Level01");
		foreach (string l in BoardInput.Lines()) m_out.WriteLine(l);
		Assert.True(gfm.Board.IsInteractive());
	}
}
