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
			foreach (string link in new[] { "FXHierarchyGame:FXGame", "FXHierarchyUI:FXUI", "FXHierarchyUIFront:FXUIFront", "GameCamera:GameCamera", "UICamera:UICamera" })
				BoardPrefabs.Set(helper, "m_" + char.ToLower(link[0]) + link.Substring(1, link.IndexOf(':') - 1) + "Link", BoardPrefabs.Link(link.Substring(link.IndexOf(':') + 1)));
			BoardPrefabs.Set(helper, "m_usePooling", true);

			GUIGameInterface gui = servicesRoot.AddComponent<GUIGameInterface>();
			BoardPrefabs.Set(gui, "m_gameBoardLink", BoardPrefabs.Link("BoardController"));
			BoardPrefabs.Set(gui, "m_harvestGameModeLink", BoardPrefabs.Link("HarvestRule"));
			BoardPrefabs.Set(gui, "m_clearGameModeLink", BoardPrefabs.Link("ClearRule"));
			BoardPrefabs.Set(gui, "m_orderedHarvestLink", BoardPrefabs.Link("OrderedRule"));

			servicesRoot.AddComponent<BoardStats>();
			servicesRoot.AddComponent<SessionData>();
		}
	}
}
