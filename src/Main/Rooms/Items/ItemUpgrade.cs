using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Main.Rooms.Items.UpgradeEffects;
using Utilities.RuntimeLinking;
using UnityEngine.Events;


namespace Main.Rooms.Items
{
	[Serializable]
	public class ItemUpgrade
	{	
		[Serializable]
		public class UpgradeSettings
		{
			public bool AtEachItemSetActive;
			public EffectBase AtEachItemPlayEffect;
			public bool UpgradeFXAtItemRoot = true;
		}

		[Serializable]
		class EffectSettings
		{
			public UpgradeSettings Upgrading;
			public AnimationCurve TimeLine;
			public int NumberOfSubItems = 1;
		}

		[SerializeField]
		ItemUpgrade.EffectSettings UpgradeEffectSettings;
	

		public Main.Rooms.Tasks.TaskAction PurchaseUnlockedByAction;
		public RuntimeLink HierarchyLink;

		public GameObject Hierarchy
		{
			get { return (HierarchyLink.IsResolved) ? HierarchyLink.Get() : null; }
		}

		public Sprite UpgradeThumbnail;
		public int XPAward;    
		public int CostStandard;
		public int CostRare;
		public float UpgradeTime;

		public float LastTime 
		{
			get { return UpgradeEffectSettings.TimeLine.keys[UpgradeEffectSettings.TimeLine.keys.Length - 1].time; }
		}

		public bool IsPurchasable = true;

		public IEnumerator Disable(MonoBehaviour mb, GameObject itemRoot, bool instant = false)
		{
			yield break;
		}


		Transform[] GetUpgradeHierarchies(GameObject currentObject, ref int lastHierarchyIndex)
		{
			Transform[] upgradeHierarchies = new Transform[2];
			
			Transform upgradeSubItem = null;
			Transform previousUpgradeSubItem = null;
			//If we have sub items (i.e a store where things are added as you upgrade it to get bigger), handle that
			if (UpgradeEffectSettings.NumberOfSubItems > 1)
			{
				//Find the next upgradable object
				do
				{
					upgradeSubItem = Hierarchy.transform.GetChild(lastHierarchyIndex);
					if (currentObject != null)
						previousUpgradeSubItem = currentObject.transform.GetChild(lastHierarchyIndex);

					//Skip items with FX already attached and any Upgrade View Section
					if (upgradeSubItem != null && (upgradeSubItem.name.Contains("FX") || upgradeSubItem.name.Contains("UpgradeFX") || upgradeSubItem.name.Contains("UpgradeView")))
						upgradeSubItem = null;

					lastHierarchyIndex++;

				} while (upgradeSubItem == null);
			}
			else
			{
				//Otherwise just set it to this
				upgradeSubItem = Hierarchy.transform;
				if (currentObject != null)
					previousUpgradeSubItem = currentObject.transform;
			}

			upgradeHierarchies[0] = upgradeSubItem;
			upgradeHierarchies[1] = previousUpgradeSubItem;
			return upgradeHierarchies;
		}

		public IEnumerator Upgrade(GameObject itemRoot, GameObject currentObject, bool instant = false)
		{
			//If we need to indivually be deactivated, do this...
			if (UpgradeEffectSettings.NumberOfSubItems > 1 && UpgradeEffectSettings.Upgrading.AtEachItemSetActive)
				Hierarchy.SetActive(true);

			//Create some temporary variables to track the curve, how many sub items there are, and how many items we need to do until we move on
			float t = 0;
			int lastHierarchyIndex = 0; 
			int numUpgradesNeeded = UpgradeEffectSettings.TimeLine.keys.Length - 1;

			//Loop for each upgrade
			for (int i = 0; i < UpgradeEffectSettings.TimeLine.keys.Length - 1; i++)
			{
				//Grab the keyframe for this upgrade
				Keyframe keyFrame = UpgradeEffectSettings.TimeLine.keys[i];

				//Ensure we're past the point in the curve for this update object
				while (keyFrame.time > t)
				{
					yield return null;
					t += Time.deltaTime;
				}

				//Grab the items from the hierarchy
				Transform[] upgradeHierarchies = GetUpgradeHierarchies(currentObject, ref lastHierarchyIndex);
				Transform upgradeSubItem = upgradeHierarchies[0];
				Transform previousUpgradeSubItem = upgradeHierarchies[1];

				//Get the current upgrade, and set it to active
				if (upgradeSubItem != null)
				{
					Transform thisUpgrade = upgradeSubItem;
					if (UpgradeEffectSettings.Upgrading.AtEachItemSetActive)
					{
						upgradeSubItem.gameObject.SetActive(true);
						//Disable the old object
						if (previousUpgradeSubItem != null && previousUpgradeSubItem != upgradeSubItem)
							previousUpgradeSubItem.gameObject.SetActive(false);
					}

					//If we have an effect to run, lets run that...
					if (!instant && UpgradeEffectSettings.Upgrading.AtEachItemPlayEffect != null)
					{
						Transform t1 = (UpgradeEffectSettings.Upgrading.UpgradeFXAtItemRoot) ? itemRoot.transform : thisUpgrade;
						CoroutineRunner.Run(UpgradeEffectSettings.Upgrading.AtEachItemPlayEffect.RunEffect(thisUpgrade.gameObject, t1, delegate()
						{
							thisUpgrade.gameObject.SetActive(UpgradeEffectSettings.Upgrading.AtEachItemSetActive);
							numUpgradesNeeded--;
						}));
					}
					else
					{
						//No effect, we can move on
						numUpgradesNeeded--;
						thisUpgrade.gameObject.SetActive(UpgradeEffectSettings.Upgrading.AtEachItemSetActive);
					}
				}

				//If this item only has one set of hierarchies, lets skip and we're done
				if (UpgradeEffectSettings.NumberOfSubItems == 1)
				{
					numUpgradesNeeded = 0;
					break;
				}
			}

			//Wait for the effects to complete
			while (numUpgradesNeeded > 0)
				yield return null;

			//Make sure we're deactivated if we need to be
			if (!UpgradeEffectSettings.Upgrading.AtEachItemSetActive)
				Hierarchy.SetActive(false);
			if (currentObject != null && currentObject != Hierarchy)
				currentObject.SetActive(false);
		}
	}
}
