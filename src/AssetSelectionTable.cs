/*
 * Maps a piece type, optionally with a behaviour modification, to the prefab binding used to build
 * it. CreateOptimisedLookUp must run before GetPrefabFor. It splits the bindings into a per-type
 * table of modification-specific entries and a per-type plain table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetSelectionTable : ScriptableObject
{
	[Serializable]
	public class PrefabBinding
	{
		[SerializeField]
		public PieceTypeReference m_pieceTypeREF;

		[SerializeField]
		public PrefabReference m_prefabREF;

		[SerializeField]
		public BehaviourModificationReference m_behaviourModificationREF;

		[SerializeField]
		public Texture2D m_textureOverride;

		[SerializeField]
		public BoardEffects.EffectType m_destroyEffectType;
	}

	[SerializeField]
	public string m_prefabCreationPath;

	[SerializeField]
	public PrefabBinding[] m_prefabBindings;

	private Dictionary<PieceType, Dictionary<BehaviourModification, PrefabBinding>> m_quickLookUpDictionary;

	private Dictionary<PieceType, PrefabBinding> m_quickLookUpDictionaryPlain;

	public void CreateOptimisedLookUp()
	{
		m_quickLookUpDictionary = new Dictionary<PieceType, Dictionary<BehaviourModification, PrefabBinding>>();
		m_quickLookUpDictionaryPlain = new Dictionary<PieceType, PrefabBinding>();
		foreach (PrefabBinding prefabBinding in m_prefabBindings)
		{
			if (prefabBinding.m_behaviourModificationREF != null)
			{
				Dictionary<BehaviourModification, PrefabBinding> bindingsForType = null;
				m_quickLookUpDictionary.TryGetValue(prefabBinding.m_pieceTypeREF.Get(), out bindingsForType);
				if (bindingsForType == null)
				{
					bindingsForType = new Dictionary<BehaviourModification, PrefabBinding>();
					m_quickLookUpDictionary[prefabBinding.m_pieceTypeREF.Get()] = bindingsForType;
				}
				// A repeated type and modification pair, or a repeated plain type, is overwritten,
				// so the later binding in the array wins.
				bindingsForType[prefabBinding.m_behaviourModificationREF.Get()] = prefabBinding;
			}
			else
			{
				m_quickLookUpDictionaryPlain[prefabBinding.m_pieceTypeREF.Get()] = prefabBinding;
			}
		}
	}

	public PrefabBinding GetPrefabFor(PieceType pt, BehaviourModification pm)
	{
		PrefabBinding binding = null;
		if (pm != null)
		{
			Dictionary<BehaviourModification, PrefabBinding> bindingsForType = null;
			m_quickLookUpDictionary.TryGetValue(pt, out bindingsForType);
			if (bindingsForType != null)
			{
				bindingsForType.TryGetValue(pm, out binding);
			}
		}
		// Falls back to the plain binding when pm is null or has no specific binding, and returns
		// null when neither table has the type. For example, a type bound both plainly and with
		// one modification returns its plain binding for any other modification.
		if (binding == null)
		{
			m_quickLookUpDictionaryPlain.TryGetValue(pt, out binding);
		}
		return binding;
	}
}
