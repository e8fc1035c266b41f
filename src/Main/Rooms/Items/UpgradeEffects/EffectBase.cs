using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utilities.RuntimeLinking;
using UnityEngine.Events;

namespace Main.Rooms.Items.UpgradeEffects
{
	//An effect represented by a curve to run, that can produce particle effects
	[System.Serializable]
	public abstract class EffectBase : ScriptableObject
	{
		[SerializeField]
		protected AnimationCurve m_curve;

		[SerializeField]
		private GameObject m_effectPrefabFX;

		[SerializeField]
		private float m_spawnFXAtTime;

		//Lets you run an effect in a coroutine manner
		public IEnumerator RunEffect(GameObject effectOn, Transform upgradeFXTransform, UnityAction whenCompleted)
		{
			yield return CoroutineRunner.Run( RunEffect(effectOn, m_effectPrefabFX, m_spawnFXAtTime, this, m_curve, upgradeFXTransform, whenCompleted));
		}

		//A method an inheritor must implement that drives the effect
		public abstract void DoEffectOneFrame(GameObject go, float value);

		//Lets an inheritor set up any vars it needs
		protected virtual void Init(GameObject go)
		{
		}

		//Runs a prefab effect
		protected virtual IEnumerator RunEffect(GameObject effectOn, GameObject prefab, float spawnPrefabAt, EffectBase effect, AnimationCurve curve, Transform upgradeFXTransform, UnityAction whenCompleted)
		{
			//Lets get the spawn locations
			List<Vector3> spawnPosition = new List<Vector3>();
			List<Vector3> spawnScale = new List<Vector3>();
			List<Quaternion> spawnRotation = new List<Quaternion>();
			GetFXSpawnLocations(upgradeFXTransform, spawnPosition, spawnScale, spawnRotation);
			bool hasSpawnedFX = false;

			//Lets handle moving the effect
			float effectTime = curve[curve.length-1].time;
			float runningTime = 0;
			if (spawnPrefabAt >= effectTime)
				spawnPrefabAt = effectTime - Mathf.Epsilon;

			//Init the effect (say, set up vars if we're animating
			effect.Init(effectOn);

			while (runningTime < effectTime)
			{
				//Run the effect
				effect.DoEffectOneFrame(effectOn, curve.Evaluate(runningTime));

				//Move on
				yield return null;
				runningTime += Time.deltaTime;

				if (prefab != null && !hasSpawnedFX && runningTime >= spawnPrefabAt)
				{
					//Do spawning here 
					for (int spawnCount = 0; spawnCount < spawnPosition.Count; spawnCount++)
					 	SpawnFXPrefab(prefab, spawnPosition[spawnCount], spawnScale[spawnCount], spawnRotation[spawnCount]);

					hasSpawnedFX = true;
				}	
			}

			if (whenCompleted != null)
				whenCompleted();
		}

		//Lets you spawn a prefab
		protected void SpawnFXPrefab(GameObject prefab, Vector3 pos, Vector3 scale, Quaternion rot)
		{
			//Instantiate the prefab
			GameObject prefabInstance = GameObject.Instantiate(prefab) as GameObject;
			prefabInstance.transform.position = pos;
			prefabInstance.transform.rotation = rot;
			prefabInstance.transform.localScale = scale;
			
			//Now lets determine how long it takes to run...
			ParticleSystem[] particles = prefabInstance.GetComponentsInChildren<ParticleSystem>();
			float maxEffectTime = 0;
			float delayTime = 0;
			foreach(ParticleSystem particle in particles)
			{
				if (particle.main.duration > maxEffectTime)
					maxEffectTime = particle.main.duration;
				
				delayTime += particle.main.startDelay.constant;
			}

			//Lets remove it
			GameObject.Destroy(prefabInstance, maxEffectTime + delayTime);
		}

		//Gets any spawn point we need from the thing being animated
		protected void GetFXSpawnLocations(Transform ItemHierarchy, List<Vector3> position, List<Vector3> scale, List<Quaternion> rotation)
		{
			//Make sure we store an FXSpawn object
			for (int it = 0; it < ItemHierarchy.transform.childCount; it++)
			{
				//If the name has UpgradeFX
				if (ItemHierarchy.transform.GetChild(it).name.Contains("UpgradeFX"))
				{
					//Grab the transform
					Transform fxSpawnPoint = ItemHierarchy.transform.GetChild(it);
					position.Add(fxSpawnPoint.position);
					scale.Add(fxSpawnPoint.localScale);
					rotation.Add(fxSpawnPoint.rotation);
				}
			}

			//If we didn't find any spawn points, do it at the root
			if (position.Count == 0)
			{
				position.Add(ItemHierarchy.position);
				scale.Add(ItemHierarchy.localScale);

				rotation.Add(Quaternion.LookRotation((Fenlera.Singleton<MapCamera>.Instance.transform.position - ItemHierarchy.position).normalized));
			}
		}
	}
}
