/*
 * Maps each configured effect type to a prefab, keeps those prefabs pooled, and spawns tinted
 * effect instances on request. CoroutineInitialise waits until PoolManager reports ready,
 * subscribes RepoolObjects to PoolsWereCleared and calls it once, so the lookup table and the
 * pools are rebuilt after every pool clear. The DoEffect overloads look up the prefab, spawn it
 * through EffectHelper.SpawnFX and push the requested colour into each SetFXColor in the spawned
 * hierarchy. OnDestroy removes the subscription and unregisters the service.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utilities.SingletonPattern;

public class BoardEffects : SingletonBehaviour
{
	[SerializeField]
	EffectPrefab[] m_effectPrefabs;

	/// <summary>
	/// Filled only by RepoolObjects, so until the first repool every DoEffect call returns null; a
	/// later inspector entry with the same type overwrites an earlier one.
	/// </summary>
	Dictionary<EffectType, EffectPrefab> m_effectLookup = new Dictionary<EffectType, EffectPrefab>();

	public enum EffectType
	{
		None,
		DestroySingleBottle,
		CreateStripeHorizontal,
		CreateSpriteVertical,
		CreateCircle,
		CreateRainbow,
		MatchPieces,
		MatchStripeHorizontal,
		MatchStripeVertical,
		MatchCircle,
		UseRainbow,
		CombineStripeStripe,
		CombineStripeCircleVertical,
		CombineStripeCircleHorizontal,
		CombineCircleCircle,
		CombineStripeRainbow,
		CombineCircleRainbow,
		CombineRainbowRainbow,
		BombTickDown,
		RockDestroy,
		WebClear3,
		WebClear2,
		WebClear1,
		BombExplode,
		RockDamage,
		Bolt,
		RemoveTrapped,
		RemoveFrozen,
		PreOrangeSpecial,
		ChameleonChange,
		UseHammerBoost,
		UseSwapsieBoost,
		DownloadableEffect1,
		DownloadableEffect2,
		DownloadableEffect3,
		DownloadableEffect4,
		MergePieceAtoB,
		MergePieceBtoC
	}

	public enum EffectColor
	{
		Red,
		Green,
		Blue,
		Orange,
		Yellow,
		Purple,
		White,
		None,
		Rainbow
	}

	[System.Serializable]
	public class EffectPrefab
	{
		[SerializeField]
		public EffectType m_effectType;
		[SerializeField]
		public GameObject m_effectPrefab;
		[SerializeField]
		public PrefabReference m_effectPrefabREF;
		[SerializeField]
		public int m_toPoolMax;

		/// <summary>
		/// The direct prefab wins; the PrefabReference is consulted only when the direct field is
		/// null.
		/// </summary>
		public GameObject GetEffectPrefab()
		{
			if(m_effectPrefab != null)
				return m_effectPrefab;
			return m_effectPrefabREF.Get();
		}
	}

	public override IEnumerator CoroutineInitialise()
	{
		WaitingFor.SetIsWaitingFor<PoolManager>();
		// Pools cannot be created before PoolManager is ready, so the coroutine polls once per
		// frame.
		while(!SingletonManager.Get<PoolManager>().IsReady)
		{
			yield return null;
		}

		// Subscribing before the first repool means any later clear rebuilds the pools with the
		// same sizes.
		SingletonManager.Get<PoolManager>().PoolsWereCleared += RepoolObjects;
		RepoolObjects();
	}

	protected override void OnAwake()
	{
		
	}

	void OnDestroy()
	{
		// Guards against PoolManager already being gone during teardown.
		if (SingletonManager.Get<PoolManager>() != null)
		{
			SingletonManager.Get<PoolManager>().PoolsWereCleared -= RepoolObjects;
		}
		SingletonManager.UnRegisterService(this);
	}

	void RepoolObjects()
	{
		foreach(EffectPrefab prefab in m_effectPrefabs)
		{
			// The entry is stored even when no prefab resolves; DoEffect then finds it and returns
			// null.
			m_effectLookup[prefab.m_effectType] = prefab;

			if(prefab.GetEffectPrefab() != null)
				SingletonManager.Get<PoolManager>().PoolPrefab(prefab.GetEffectPrefab(), prefab.m_toPoolMax);
		}
	}

	public GameObject DoEffect(EffectType effectType, Transform piecePosition, EffectColor color)
	{
		// Short form using the default game layer, no target, and a time of 1.0.
		return DoEffect(effectType, piecePosition, color, EffectHelper.GameLayerType.GameLayer);
	}

	public GameObject DoEffect(EffectType effectType, Transform piecePosition, EffectColor color, EffectHelper.GameLayerType layer)
	{
		EffectPrefab prefab;
		// A missing type leaves prefab null, which falls through to the null return.
		m_effectLookup.TryGetValue(effectType, out prefab);
		if(prefab != null && prefab.GetEffectPrefab() != null)
		{
			GameObject gameObject = SingletonManager.Get<EffectHelper>().SpawnFX(prefab.GetEffectPrefab(), piecePosition, null, 
				color, 1.0f, layer, 0);

			// Passing true includes inactive children, so parts enabled later are tinted too.
			foreach(SetFXColor setColor in gameObject.GetComponentsInChildren<SetFXColor>(true))
			{
				setColor.SetColor(color);
			}

			return gameObject;
		}
		return null;
	}

	/// <summary>
	/// Variant for effects that travel towards a target, passing the target and duration to SpawnFX
	/// instead of null and 1.0.
	/// </summary>
	public GameObject DoEffect(EffectType effectType, Transform piecePosition, Transform targetPosition, EffectColor color, EffectHelper.GameLayerType layer, float time)
	{
		EffectPrefab prefab;
		m_effectLookup.TryGetValue(effectType, out prefab);
		if(prefab != null && prefab.GetEffectPrefab() != null)
		{
			GameObject gameObject = SingletonManager.Get<EffectHelper>().SpawnFX(prefab.GetEffectPrefab(), piecePosition, targetPosition,
			                                                                color, time, layer, 0);

			foreach(SetFXColor setColor in gameObject.GetComponentsInChildren<SetFXColor>(true))
			{
				setColor.SetColor(color);
			}
			
			return gameObject;
		}
		return null;
	}
}
