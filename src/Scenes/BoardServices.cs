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
			Kit.Set(effects, "m_effectPrefabs", table);

			EffectHelper helper = servicesRoot.AddComponent<EffectHelper>();
			Kit.Set(helper, "m_fxHierarchyGameLink", Kit.Link("Link_FXGame"));
			Kit.Set(helper, "m_fxHierarchyUILink", Kit.Link("Link_FXUI"));
			Kit.Set(helper, "m_fxHierarchyUIFrontLink", Kit.Link("Link_FXUIFront"));
			Kit.Set(helper, "m_gameCameraLink", Kit.Link("Link_GameCamera"));
			Kit.Set(helper, "m_uiCameraLink", Kit.Link("Link_UICamera"));
			Kit.Set(helper, "m_usePooling", true);

			GUIGameInterface gui = servicesRoot.AddComponent<GUIGameInterface>();
			Kit.Set(gui, "m_gameBoardLink", Kit.Link("Link_BoardController"));
			Kit.Set(gui, "m_harvestGameModeLink", Kit.Link("Link_HarvestRule"));
			Kit.Set(gui, "m_clearGameModeLink", Kit.Link("Link_ClearRule"));
			Kit.Set(gui, "m_orderedHarvestLink", Kit.Link("Link_OrderedRule"));

			BoardTutorialRunner tutorials = servicesRoot.AddComponent<BoardTutorialRunner>();
			Kit.Set(tutorials, "m_tutorialCharacterLink", Kit.Link("Link_TutorialCharacter"));
			Kit.Set(tutorials, "m_cameraSwitcherLink", Kit.Link("Link_CameraSwitcher"));
			Kit.Set(tutorials, "m_boardFingerPointerLink", Kit.Link("Link_BoardFingerPointer"));
			Kit.Set(tutorials, "m_uiFingerPointerLink", Kit.Link("Link_UIFingerPointer"));
			Kit.Set(tutorials, "m_continueButtonLink", Kit.Link("Link_TutorialContinue"));
			Kit.Set(tutorials, "m_tutorialsEnabledHierarchyLink", Kit.Link("Link_TutorialsEnabled"));

			servicesRoot.AddComponent<BoardStats>();
			servicesRoot.AddComponent<SessionData>();
		}
	}
}
