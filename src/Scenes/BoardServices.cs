// Adds to a live object of the "Main" scene the board-side services the board reaches through SingletonManager,
// with the serialized fields the board code reads: FX table, FX/camera links, rule links, tutorial links.
using System;
using UnityEngine;

namespace GameScenes
{
	public static class BoardServices
	{
		public static void Add(GameObject servicesRoot)
		{
			BoardEffects effects = servicesRoot.AddComponent<BoardEffects>();
			Array types = Enum.GetValues(typeof(BoardEffects.EffectType));
			BoardEffects.EffectPrefab[] table = new BoardEffects.EffectPrefab[types.Length - 1];
			for (int i = 1; i < types.Length; i++)
				table[i - 1] = new BoardEffects.EffectPrefab { m_effectType = (BoardEffects.EffectType)types.GetValue(i), m_effectPrefab = BoardPrefabs.FX, m_toPoolMax = 16 };
			BoardPrefabs.Set(effects, "m_effectPrefabs", table);

			EffectHelper helper = servicesRoot.AddComponent<EffectHelper>();
			BoardPrefabs.Set(helper, "m_fxHierarchyGameLink", BoardPrefabs.Link("FXGame"));
			BoardPrefabs.Set(helper, "m_fxHierarchyUILink", BoardPrefabs.Link("FXUI"));
			BoardPrefabs.Set(helper, "m_fxHierarchyUIFrontLink", BoardPrefabs.Link("FXUIFront"));
			BoardPrefabs.Set(helper, "m_gameCameraLink", BoardPrefabs.Link("GameCamera"));
			BoardPrefabs.Set(helper, "m_uiCameraLink", BoardPrefabs.Link("UICamera"));
			BoardPrefabs.Set(helper, "m_usePooling", true);

			GUIGameInterface gui = servicesRoot.AddComponent<GUIGameInterface>();
			BoardPrefabs.Set(gui, "m_gameBoardLink", BoardPrefabs.Link("BoardController"));
			BoardPrefabs.Set(gui, "m_harvestGameModeLink", BoardPrefabs.Link("HarvestRule"));
			BoardPrefabs.Set(gui, "m_clearGameModeLink", BoardPrefabs.Link("ClearRule"));
			BoardPrefabs.Set(gui, "m_orderedHarvestLink", BoardPrefabs.Link("OrderedRule"));

			BoardTutorialRunner tutorials = servicesRoot.AddComponent<BoardTutorialRunner>();
			BoardPrefabs.Set(tutorials, "m_tutorialCharacterLink", BoardPrefabs.Link("TutorialCharacter"));
			BoardPrefabs.Set(tutorials, "m_cameraSwitcherLink", BoardPrefabs.Link("CameraSwitcher"));
			BoardPrefabs.Set(tutorials, "m_boardFingerPointerLink", BoardPrefabs.Link("BoardFingerPointer"));
			BoardPrefabs.Set(tutorials, "m_uiFingerPointerLink", BoardPrefabs.Link("UIFingerPointer"));
			BoardPrefabs.Set(tutorials, "m_continueButtonLink", BoardPrefabs.Link("TutorialContinue"));
			BoardPrefabs.Set(tutorials, "m_tutorialsEnabledHierarchyLink", BoardPrefabs.Link("TutorialsEnabled"));

			servicesRoot.AddComponent<BoardStats>();
			servicesRoot.AddComponent<SessionData>();
		}
	}
}
