using System;
using System.Collections.Generic;
using System.IO;
using Currencies;
using GameScenes;
using GameUI.GameHub;
using GameUI.InfoPopups;
using Levels;
using Main.Rooms.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Utilities.RuntimeLinking;
using Utilities.SingletonPattern;
using Xunit;

// The room jobs through the built scenes, as the host plays them: the task list and the tasks' actions, item
// upgrades, energy, XP and prestige, save and load, and what a level shows and posts.
public class RoomJobTests : GameJobTest
{
	static CurrencyManager Wallet { get { return SingletonManager.Get<CurrencyManager>(); } }
	static GameFlowManager Flow { get { return SingletonManager.Get<GameFlowManager>(); } }
	static LevelReference Level(int i) { return SingletonManager.Get<LevelManager>().CurrentRoom.Levels[i]; }
	static GameObject Linked(string link) { return Resources.Load<RuntimeLink>("Links/" + link).Get(); }

	// The texts printed while the action runs (audio events are printed as "[audio] Name").
	static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { action(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	// Boots again on the same data folder, as a player restarting the game, and presses Play.
	static void Restart()
	{
		string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		TestGame.Fresh();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		GameStart.Boot();
		Player.Run(2f);
		Click("PlayButton", 4f);
	}

	[Fact]
	public void TheTaskListOffersALevelWithoutStarsAndATaskSpendsAStarUpgradesItsItemAndRunsItsActionsInOrder()
	{
		// The cauldron's wait is for energy here (there is some); its star is still waited for by the spend.
		Resources.Load<WaitForCurrencyAction>("TaskActions/Cauldron_WaitStars").m_currencyType = WaitForCurrencyAction.eWaitForCurrencyType.Energy;
		Start();
		Assert.False(MapCamera.Instance.IsPlayingCannedSequence);
		Click("TasksButton");
		Click("Task Repair the old table/BuyButton");
		Assert.True(UI.IsOpen<PregamePopupUI>() && Shows("PregamePopupUI(Clone)/Title: Level 1"));
		Click("CloseButton");
		Click("CloseButton");

		// Each step, in the order it is first seen while time runs.
		Transform wizard = Linked("Link_Wizard").transform, spot = Linked("Link_Table").transform.Find("WizardSpot");
		Color light = RenderSettings.ambientLight = Color.black; // the engine's light outlives a test's game
		// The server stand-in prints from its own thread: the text is read under the writer's lock.
		StringWriter printed = new StringWriter();
		TextWriter synced = TextWriter.Synchronized(printed), console = Console.Out;
		List<string> seen = new List<string>();
		var steps = new List<(string, Func<bool>)>
		{
			("table upgraded", () => Linked("Link_TableUpgrade1").activeSelf),
			("wizard walked", () => wizard.position == spot.position),
			("wizard cheers", () => wizard.GetComponent<Animation>().IsPlaying("Cheer")),
			("table dialogue", () => Shows("The table is as good as new")),
			("hand on Levels", () => Shows("LevelsButton/HandHold(Clone)")),
			("fire lit", () => Linked("Link_CauldronFire").activeSelf),
			("ignition heard", () => { lock (synced) return printed.ToString().Contains("[audio] Cauldron_Ignite"); }),
			("light warmed", () => RenderSettings.ambientLight != light),
			("cauldron dialogue", () => Shows("The cauldron is bubbling again")),
			("room furnished behind the dark", () => Linked("Link_CastleFurnished").activeSelf && !Linked("Link_CastleDusty").activeSelf && UI.DarkTransition.gameObject.activeSelf),
			("level 3 runs", () => Flow.IsRunning && Flow.Board.CurrentLevelIndex == 2),
		};
		Action<string, float> runUntil = (step, seconds) =>
		{
			Console.SetOut(synced);
			for (float t = 0; t < seconds && !seen.Contains(step); t += 0.1f)
			{
				Player.Run(0.1f);
				foreach (var (name, happened) in steps)
					if (!seen.Contains(name) && happened())
						seen.Add(name);
			}
			Console.SetOut(console);
		};

		// A star (a level's first win gives one): the table's task spends it on the table and runs its actions.
		Wallet.WinLevel(Level(0));
		runUntil("table dialogue", 30f);
		Assert.Equal(0, Wallet.StarBalance);
		Player.Run(3f); // the line types out
		Click("ContinueButton");
		runUntil("hand on Levels", 5f);
		Player.Run(3f);
		Assert.True(Resources.Load<RoomTask>("Tasks/Task_RepairTable").IsCompleted);
		Assert.Equal(30, Wallet.Xp); // the table's upgrade 20, the task 10
		Click("LevelsButton");
		Assert.False(Shows("HandHold"));
		Click("CloseButton");

		// The next task, run by the last one, spends the next star on the cauldron and lights it.
		Wallet.WinLevel(Level(1));
		runUntil("cauldron dialogue", 30f);
		Player.Run(3f);
		Click("ContinueButton", 0f); // the room switch is watched from the click on
		runUntil("level 3 runs", 10f);
		Assert.Equal(steps.ConvertAll(s => s.Item1), seen);

		// A task not set to run on start does not run when it unlocks: its star is spent from the list.
		TestGame.Fresh();
		Resources.Load<RoomTask>("Tasks/Task_RepairTable").RunTaskOnStart = false;
		Start();
		Wallet.WinLevel(Level(0));
		Player.Run(3f);
		Assert.Equal(1, Wallet.StarBalance);
		Click("TasksButton");
		Click("Task Repair the old table/BuyButton", 6f);
		Assert.Equal(0, Wallet.StarBalance);
		Assert.True(Linked("Link_TableUpgrade1").activeSelf);
	}

	[Fact]
	public void AnUpgradeSpendsItsMagicOrBuysTheMissingMagicForCoinsAndItsXpRaisesThePrestigeThatRefillsEnergy()
	{
		PlayerPrefs.SetString("SaveGame", "{\"m_itemUpgradeLevels\":{\"Item_Table\":1,\"Item_Cauldron\":1},\"m_roomTasks\":{\"Task_RepairTable\":{\"TaskActionIndex\":7},"
			+ "\"Task_LightCauldron\":{\"TaskActionIndex\":9}},\"m_currency\":{\"Magic\":60,\"Xp\":70,\"Energy\":1}}");
		Start();
		Click("TableUpgrade1", 0f);
		for (int i = 0; i < 300 && MapCamera.Instance.InputRefCount > 0; i++)
			Player.Step(); // the camera stops at the table: a tap on the cauldron now opens nothing more
		Click("CauldronUpgrade1", 2f);
		Assert.True(Shows("ItemUpgradeUI(Clone)/BuyButton/MagicCost: 50") && Shows("XpAward: +40"));
		Click("BuyButton", 6f);
		Assert.False(UI.IsOpen<MagicPopupUI>()); // the one item's upgrade is bought, no other
		Assert.True(Linked("Link_TableUpgrade2").activeSelf);
		Assert.Equal(10, Wallet.MagicBalance);
		Assert.Equal(1, Wallet.PrestigeLevel);
		Assert.Equal(10, Wallet.Xp);
		Assert.Equal(5, Wallet.Energy);
		Assert.True(Shows("PrestigeUI(Clone)/Level: 2") && Shows("Energy: 5/5"));

		Click("CauldronUpgrade1", 2f);
		Click("ItemUpgradeUI(Clone)/BuyButton");
		Assert.True(UI.IsOpen<MagicPopupUI>() && Shows("MagicNeeded: 40") && Shows("MagicPopupUI(Clone)/BuyButton/CoinCost: 400"));
		Click("MagicPopupUI(Clone)/BuyButton", 6f);
		Assert.True(Linked("Link_CauldronUpgrade2").activeSelf);
		Assert.Equal(0, Wallet.MagicBalance);
		Assert.True(Shows("Coins: 600") && Shows("Magic: 0"));

		// Past the XP table's last level (3200 XP), the next level needs that last entry's XP again.
		TestGame.Fresh();
		PlayerPrefs.SetString("SaveGame", "{\"m_itemUpgradeLevels\":{\"Item_Table\":1,\"Item_Cauldron\":1},\"m_roomTasks\":{\"Task_RepairTable\":{\"TaskActionIndex\":7},"
			+ "\"Task_LightCauldron\":{\"TaskActionIndex\":9}},\"m_currency\":{\"Magic\":60,\"Xp\":3190,\"PrestigeLevel\":5}}");
		Start();
		Click("TableUpgrade1", 2f);
		Click("BuyButton", 6f);
		Assert.Equal(6, Wallet.PrestigeLevel);
		Assert.True(Shows("PrestigeUI(Clone)/Level: 7") && Shows("Progress: 30 / 3200"));
	}

	[Fact]
	public void EnergyRefillsForTimeClosedAndOnTimeAndAtZeroPlayWaitsForTheRefillForCoins()
	{
		PlayerPrefs.SetString("SaveGame", "{\"m_currency\":{\"Energy\":3}}");
		PlayerPrefs.SetString("EnergyRechargeStarted", JsonConvert.ToString(DateTime.Now.AddSeconds(-3000)));
		Start();
		Assert.True(Shows("Energy: 4/5")); // one refill of 1800 s while closed; 600 s to the next
		Player.Run(590f);
		Assert.Equal(4, Wallet.Energy);
		Player.Run(20f);
		Assert.True(Shows("Energy: 5/5"));

		TestGame.Fresh();
		PlayerPrefs.SetString("SaveGame", "{\"m_currency\":{\"Energy\":0}}");
		Start();
		Click("LevelsButton");
		Click("Level1");
		Click("PlayButton", 3f);
		Assert.True(UI.IsOpen<EnergyPopupUI>());
		Assert.False(Flow.IsRunning);
		Click("RefillButton", 4f);
		Assert.Equal(5, Wallet.Energy);
		Assert.True(Flow.IsRunning);
	}

	[Fact]
	public void ASecondBootShowsTheSameHubLevelsTasksItemsAndDoneTutorial()
	{
		PlayerPrefs.SetString("SaveGame", "{\"m_itemUpgradeLevels\":{\"Item_Table\":1},\"m_roomTasks\":{\"Task_RepairTable\":{\"TaskActionIndex\":7}}}");
		Start();
		Click("LevelsButton"); // the cauldron's task points here first
		Click("Level1");
		Click("PlayButton", 5f);
		Click("TutorialContinue", 5f);
		Click("TutorialContinue", 5f);
		BoardInput.Swap(4, 5, 4, 4);
		Player.Run(3f);
		Click("TutorialContinue", 5f);
		Click("SettingsButton");
		Click("QuitButton");
		Click("CloseButton", 3f);
		Func<List<string>> screens = () =>
		{
			List<string> lines = ScreenDump.Lines();
			foreach (string list in new[] { "LevelsButton", "TasksButton" })
			{
				Click(list);
				lines.AddRange(ScreenDump.Lines());
				Click("CloseButton");
			}
			return lines;
		};
		List<string> before = screens();
		Assert.Contains(before, l => l.Contains("Energy: 4/5"));
		Assert.Contains(before, l => l.Contains("Task Light the cauldron/Title"));

		Restart();
		Assert.False(UI.IsOpen<DialogueUI>() || Shows("HandHold"));
		Assert.Equal(before, screens());
		Assert.True(Linked("Link_TableUpgrade1").activeSelf && !Linked("Link_TableDefault").activeSelf);
		Click("LevelsButton");
		Click("Level1");
		Click("PlayButton", 5f);
		Assert.True(Flow.IsRunning);
		Assert.False(SingletonManager.Get<BoardTutorialRunner>().GetIsTutorialRunning());
	}

	[Fact]
	public void ALevelShowsItsNameAndPostsItsMusicAsItStartsAndEnds()
	{
		PlayerPrefs.SetString("SaveGame", "{\"m_levelProgressPerRoom\":{\"0\":{\"HasWonLevel\":true},\"1\":{}}}");
		Start();
		Click("LevelsButton");
		Click("Level2");
		string started = Printed(() => Click("PlayButton", 4f));
		Assert.True(Shows("GameScreen/LevelName: Level 2"));
		Assert.Contains("[audio] MapMusic_Stop\n[audio] LevelMusic_Start\n", started);
		Click("SettingsButton");
		Click("QuitButton");
		string ended = Printed(() => Click("CloseButton", 3f));
		Assert.Contains("[audio] MapMusic_Start\n[audio] LevelMusic_Stop\n[audio] LastHurrah_Stop\n", ended);
	}
}
