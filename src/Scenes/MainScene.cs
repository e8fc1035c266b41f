/*
 * The scene "Main": the services the code gets through SingletonManager, the four event managers, the backend
 * client, the store, telemetry, the two canvases with the UI camera, and the prefabs their fields hold.
 */
using System;
using System.Collections.Generic;
using Currencies;
using Levels;
using Main;
using Main.Audio;
using Main.CustomEvents;
using Main.Save;
using Rooms;
using Telemetry;
using UnityEngine;
using Utilities;
using ZalviZo;

namespace GameScenes
{
	public static class MainScene
	{
		static T Service<T>(string name = null) where T : Component
		{
			return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
		}

		public static void Build()
		{
			Camera uiCamera = Service<Camera>("UICamera");
			Canvas cameraCanvas = Service<Canvas>("CameraCanvas");
			cameraCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			Canvas overlayCanvas = Service<Canvas>("OverlayCanvas");
			overlayCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

			// Board-side services first: the board's own objects look them up as they wake.
			Service<PoolManager>();
			Service<InputLayerInterface>();
			Service<HighlightableUI>();
			Service<tk2dUIManager>();
			Service<LanguageProvider>();
			BoardServices.Add(new GameObject("BoardServices"));

			GameFlowManager flow = Service<GameFlowManager>();
			flow.Set("m_assetTable", Kit.Load<AssetSelectionTable>("Tables/PieceAssetTable")).Set("m_debugMapTemplate", Kit.Load<MapTemplate>("Levels/LevelMap"))
				.Set("m_boardControllerGameObject", Kit.Link("Link_BoardController")).Set("m_gameScreenLink", Kit.Link("Link_GameScreen"))
				.Set("m_potionPopMinigamePrefab", BoardPrefabs.BuildMiniGame());

			UICoordinator ui = Service<UICoordinator>();
			ui.Set("m_mainCanvas", cameraCanvas.gameObject.AddComponent<CanvasGroup>()).Set("m_overlayCanvasGroup", overlayCanvas.gameObject.AddComponent<CanvasGroup>())
				.Set("m_cameraCanvas", cameraCanvas).Set("m_overlayCanvas", overlayCanvas)
				.Set("m_transitionScreen", UIPrefabs.Transition("TransitionScreen", cameraCanvas.transform))
				.Set("m_darkTransitionScreenPrefab", UIPrefabs.Transition("DarkTransitionScreen", null))
				.Set("m_dialogUIPrefab", UIPrefabs.Dialogue()).Set("m_hubUIPrefab", UIPrefabs.Hub()).Set("m_speechBubbleUIPrefab", UIPrefabs.SpeechBubble());

			object combos = Activator.CreateInstance(typeof(LevelManager).GetField("m_comboSetup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).FieldType);
			combos.Set("UnlockLevelRedCombo", 2).Set("UnlockLevelGreenCombo", 3).Set("UnlockLevelBlueCombo", 4).Set("UnlockLevelYellowCombo", 5)
				.Set("UnlockLevelOrangeCombo", 6).Set("UnlockLevelPurpleCombo", 7);
			UIPrefabs.HandHold(); // before the room's tasks load
			LevelManager levels = Service<LevelManager>();
			levels.Set("m_comboSetup", combos).Set("m_roomData", Kit.Load<Room>("Rooms/CastleRoom")).Set("m_startScreenPopupPrefab", UIPrefabs.StartScreen());

			Service<CoroutineRunner>();
			Service<SaveSystem>();
			PotionSchoolIAPManager iap = Service<PotionSchoolIAPManager>("IAPManager");
			CurrencyManager currency = Service<CurrencyManager>();
			currency.Set("m_iapManager", iap).Set("m_xpPerLevel", new List<int> { 100, 200, 400, 800, 1600, 3200 });
			Service<AudioManager>();
			Service<LoadAudioScene>();
			Service<TextureResources>();
			Service<AssetArbitrator>().Set("m_assetGroupBuiltIn", new[] { Kit.Load<AssetGroup>("AssetGroups/BoardAssets"), Kit.Load<AssetGroup>("AssetGroups/BoardPrefabs") });
			Service<GameUI.SpeechBubbles.SpeechBubbleContentResolver>().Set("m_allSpeechBubbles", new List<SpeechBubbleItem> {
				Kit.Load<SpeechBubbleItem>("SpeechBubbles/Bubble_FirstStar"), Kit.Load<SpeechBubbleItem>("SpeechBubbles/Bubble_Cauldron"),
				Kit.Load<SpeechBubbleItem>("SpeechBubbles/Bubble_AllDone") });
			Service<UIScreenManager>().Set("m_uiRootLink", Kit.Link("Link_UIScreenRoot"));

			Service<LevelEventManager>().Set("m_uiCoordinator", ui).Set("m_gameFlowManager", flow).Set("m_currencyManager", currency)
				.Set("m_levelListPrefab", UIPrefabs.LevelList()).Set("m_preGamePopupPrefab", UIPrefabs.Pregame())
				.Set("m_winLevelPopupPrefab", UIPrefabs.WinLevel()).Set("m_outOfMovesPopupPrefab", UIPrefabs.OutOfMoves()).Set("m_quitLevelPopupPrefab", UIPrefabs.QuitLevel());
			Service<TaskEventManager>().Set("m_uiCoordinator", ui).Set("m_currencyManager", currency).Set("m_taskListPopupPrefab", UIPrefabs.TaskList());
			Service<ItemEventManager>().Set("m_uiCoordinator", ui).Set("m_currencyManager", currency).Set("m_itemUpgradePrefab", UIPrefabs.ItemUpgrade());
			Service<CurrencyEventManager>().Set("m_uiCoordinator", ui).Set("m_currencyManager", currency).Set("m_buyCoinsPopupPrefab", UIPrefabs.BuyCoins())
				.Set("m_getMoreMagicPopupPrefab", UIPrefabs.Magic()).Set("m_getMoreEnergyPopupPrefab", UIPrefabs.Energy());

			BradenexGameObject backend = Service<BradenexGameObject>();
			backend.applicationName = "Game";
			backend.applicationKey = "stand-in";
			TelemetryManager telemetry = Service<TelemetryManager>();
			Kit.Add<FabricTelemetry>("Fabric", telemetry.transform, false);
			Kit.Add<VelroNoTelemetry>("Backend", telemetry.transform, false);
		}
	}
}
