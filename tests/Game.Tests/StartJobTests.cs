using System;
using GameScenes;
using GameUI;
using GameUI.GameHub;
using GameUI.InfoPopups;
using GameUI.LevelListPopup;
using Levels;
using Main;
using UnityEngine;
using UnityEngine.StandIn;
using Utilities.SingletonPattern;
using Xunit;

// The start jobs through the built scenes, as the host plays them: a fresh game on a server stand-in.
public class StartJobTests : GameJobTest
{
	[Fact]
	public void PlayOpensTheHubAndTheIntroUnlocksItsButtons()
	{
		Start();
		Assert.False(UI.IsOpen<StartScreen>());
		Assert.False(UI.IsOpen<DialogueUI>());
		foreach (string s in new[] { "Stars: 0", "Magic: 0", "Coins: 1000", "Energy: 5/5", "PrestigeUI(Clone)/Level: 1", "LevelsButton [button]", "TasksButton [button]" })
			Assert.True(Shows(s), s);
	}

	[Fact]
	public void LevelListOpensThePregameOfUnlockedLevelsOnly()
	{
		PlayerPrefs.SetString("SaveGame", "{\"m_levelProgressPerRoom\":{\"0\":{\"HasWonLevel\":true},\"1\":{}}}");
		Start();
		Click("LevelsButton");
		Assert.True(UI.IsOpen<LevelListUI>());
		Click("Level3");
		Assert.False(UI.IsOpen<PregamePopupUI>());
		Click("Level2");
		Assert.True(UI.IsOpen<PregamePopupUI>());
		Assert.True(Shows("PregamePopupUI(Clone)/Title: Level 2"));
		Assert.True(Shows("LevelType: Collect:"));
		Assert.True(Shows("Target1/Count: 12"));
	}

	[Fact]
	public void TappingTheWizardOpensTheBubbleOfTheRoomsState()
	{
		Start();
		// The first tap after a bubble becomes available gives nothing (SpeechBubbleContentResolver.AddAvailableBubble).
		Click("Wizard");
		Click("Wizard");
		Assert.True(UI.IsOpen<SpeechBubbleUI>());
		Assert.True(Shows("BubbleText: Win a level to earn a star."));
	}
}
