/*
 * A ScriptableObject for a room item and its ordered upgrade steps. Load reads the saved upgrade
 * count, and SetCurrentUpgrade shows the matching step without its transition. Load also attaches
 * click colliders to each step's meshes, enabling some only after their unlocking action
 * completes. UpgradeCoroutine moves the camera, plays the next step, waits out its duration, then
 * advances NextUpgradeLevel until the list runs out. Upgrade does not upgrade anything itself; it
 * fires an UpgradeItemFromTask event for a listener to act on.
 */
namespace Main.Rooms.Items
{
	using System.Collections.Generic;
	using System.Linq;

	using UnityEngine;
	using UnityEngine.EventSystems;
	using System.Collections;
	using CustomEvents;

	[System.Serializable]
	[CreateAssetMenu(fileName = "Item", menuName = "Items/Item")]
	public class Item : ScriptableObject
	{
		[SerializeField]
		protected List<ItemUpgrade> m_itemUpgrades = new List<ItemUpgrade>();

		[SerializeField]
		private string m_id;

		public Utilities.RuntimeLinking.RuntimeLink m_defaultActiveObject;

		[SerializeField]
		private bool m_defaultObjectClickable;

		public Utilities.RuntimeLinking.RuntimeLink m_runtimeLink;

		/// <summary>
		/// This runtime state is rebuilt from the save by SetCurrentUpgrade and is not stored in
		/// the asset.
		/// </summary>
		[System.NonSerialized]
		private bool m_fullyUpgraded;

		[System.NonSerialized]
		private ItemUpgrade m_previousUpgrade;

		[System.NonSerialized]
		private ItemUpgrade m_nextUpgrade;

		private int m_previousUpgradeValue;
		[SerializeField]
		private bool m_useDefaultViewForUpgrade = true;
		public string Id { get { return m_id; } }

		public bool IsUpgrading { get; private set; }

		public List<ItemUpgrade> Upgrades { get { return m_itemUpgrades; } set { m_itemUpgrades = value;} }

		public int NextUpgradeLevel { get; set; }

		public bool IsFullyUpgraded { get { return m_fullyUpgraded; } }

		public ItemUpgrade NextUpgrade { get { return m_nextUpgrade; } }

		public ItemUpgrade PreviousUpgrade { get { return m_previousUpgrade; } }


		/// <summary>
		/// Covers every MeshRenderer under go, including inactive ones. It reuses an existing
		/// Collider or adds a MeshCollider, then sets the collider's enabled state. Each enabling
		/// call also adds a new EventTrigger with a pointer-down entry.
		/// </summary>
		private void AddTriggerToMeshRenderer(GameObject go, bool enabled = true)
		{
			var views = go.GetComponentsInChildren<MeshRenderer>(true);

			foreach (var view in views)
			{
				var coll = view.gameObject.GetComponent<Collider>();

				if (coll == null)
				{
					coll = view.gameObject.AddComponent<MeshCollider>();
				}

				coll.enabled = enabled;

				if (enabled)
				{
					var trigger = view.gameObject.AddComponent<EventTrigger>();

					var entry = new EventTrigger.Entry();
					entry.eventID = EventTriggerType.PointerDown;
					// Captured so the click payload names the renderer's own object.
					var rend = view;


					entry.callback.AddListener(b =>
					{
						if (!IsFullyUpgraded)
						{
							// The payload is an array of this item and the clicked GameObject.
							// Clicks on a fully upgraded item send nothing.
							GameEventManager.FireEvent<ItemEvent>(new ItemEvent(ItemEvent.eItemEventType.ClickedItem, new object[] { this, rend.gameObject }));
						}
					});

					trigger.triggers.Add(entry);
				}
			}
		}

		public void PostLoad()
		{
			// Acts only when the item is marked clickable and its link resolves to an object.
			if (m_defaultObjectClickable && m_defaultActiveObject != null && m_defaultActiveObject.Get() != null)
			{
				AddTriggerToMeshRenderer(m_defaultActiveObject.Get(), true);
			}
		}

		public void Load(Save.SaveModel save)
		{
			// The save is keyed by the asset's name, not by m_id.
			var index = save.GetCurrentUpgradeLevelForItem(this.name);

            SetCurrentUpgrade(index);

			foreach (var upgrade in m_itemUpgrades)
			{
				if (upgrade.PurchaseUnlockedByAction != null)
				{
					var localUpgrade = upgrade;

					if (localUpgrade.Hierarchy != null)
					{
						// The colliders stay disabled until the unlocking action completes, and
						// the callback below then enables them with a click trigger.
						AddTriggerToMeshRenderer(localUpgrade.Hierarchy, false);
					}

					upgrade.PurchaseUnlockedByAction.OnComplete += () =>
					{
						if (localUpgrade.Hierarchy != null)
						{
							AddTriggerToMeshRenderer(localUpgrade.Hierarchy, true);
						}
					};
				}
				else
				{
					if (upgrade.Hierarchy != null)
					{
						AddTriggerToMeshRenderer(upgrade.Hierarchy, true);
					}
				}
			}
		}
		

		/// <summary>
		/// The loaded index counts completed steps. With three steps, 2 shows step 1 and makes step
		/// 2 next, while 3 shows step 2 and marks the item fully upgraded. A null index leaves step
		/// 0 as next and changes nothing shown.
		/// </summary>
		public void SetCurrentUpgrade(int? loadedUpgradeIndex, bool debug = false)
		{
			if (m_itemUpgrades.Count > 0)
			{
				m_nextUpgrade = m_itemUpgrades[0];
				NextUpgradeLevel = 0;
			}
			
			if (loadedUpgradeIndex.HasValue)
			{
				m_previousUpgradeValue = loadedUpgradeIndex.Value;

				NextUpgradeLevel = loadedUpgradeIndex.Value;
				// Zero-based position of the last completed step, the only hierarchy left active
				// below.
				var idx = loadedUpgradeIndex.Value - 1;

				//If there is an upgrade then disable the default object
				if (m_defaultActiveObject != null && m_defaultActiveObject.Get() != null)
				{
					m_defaultActiveObject.Get().SetActive(false);
				}

				//We want to skip to the object without playing the FX
				for (int i = 0; i < m_itemUpgrades.Count; ++i)
				{
					if (i != idx)
					{
						m_itemUpgrades[i].Hierarchy.SetActive(false);
					}
					else
					{
						m_itemUpgrades[i].Hierarchy.SetActive(true);
					}
				}

				ItemUpgrade savedUpgrade = m_itemUpgrades[idx];

				if (savedUpgrade != null)
				{
					m_previousUpgrade = savedUpgrade;
					// Replays the saved step's Upgrade with no previous object and true as its
					// third argument.
					CoroutineRunner.Run(savedUpgrade.Upgrade(m_runtimeLink.Get(), null, true));
				}

				if (NextUpgradeLevel < m_itemUpgrades.Count)
				{
					m_nextUpgrade = m_itemUpgrades[NextUpgradeLevel];
				}
				else
				{
					m_fullyUpgraded = true;
				}
			}
		}

        

        /// <summary>
        /// Returns at once when fully upgraded. Camera moves happen only when the runtime link is
        /// resolved. From a completed task, the camera focuses on a child named TaskView, or on the
        /// room point when there is none. Otherwise it uses the room point only when
        /// m_useDefaultViewForUpgrade is set.
        /// </summary>
        public IEnumerator UpgradeCoroutine(bool fromTaskCompleted, bool dontActuallyUpgrade = false)
		{
			if (IsFullyUpgraded)
			{
				yield break;
			}

			IsUpgrading = true;

            Transform upgradeView = null;

			if (m_runtimeLink != null && m_runtimeLink.IsResolved)
			{
				if (fromTaskCompleted)
				{
					 upgradeView = m_runtimeLink.Get().transform.Find("TaskView");

					if (upgradeView != null)
					{
						yield return CoroutineRunner.Run(Fenlera.Singleton<MapCamera>.Instance.FocusOnPoint(upgradeView.position, upgradeView.rotation));
					}
					else
					{
						yield return CoroutineRunner.Run(Fenlera.Singleton<MapCamera>.Instance.ReturnToRoomPoint());
					}
				}
				else if (m_useDefaultViewForUpgrade)
				{
					yield return CoroutineRunner.Run(Fenlera.Singleton<MapCamera>.Instance.ReturnToRoomPoint());
				}
			}

			float startTime = Time.time;

			// The object being replaced is the last step's hierarchy, else the default object,
			// else null.
			var previous = m_previousUpgrade != null ? m_previousUpgrade.Hierarchy : m_defaultActiveObject != null ? m_defaultActiveObject.Get() : null;

			if (!dontActuallyUpgrade)
			{	
				yield return CoroutineRunner.Run(m_nextUpgrade.Upgrade(m_runtimeLink.Get(), previous, false));

				// The time is measured from before Upgrade ran. With LastTime 2 and an Upgrade
				// that took 0.5 seconds, it waits about 1.5 more.
				while (startTime + m_nextUpgrade.LastTime > Time.time)
				{
					yield return null;
				}
			}

			// The camera returns only after a custom view, either because the default view is
			// turned off or because a TaskView was used.
			if (!m_useDefaultViewForUpgrade || upgradeView != null)
			{
				yield return CoroutineRunner.Run(Fenlera.Singleton<MapCamera>.Instance.ReturnToRoomPoint());
			}

			// When dontActuallyUpgrade is true, only the camera moves and the upgrade state stays
			// unchanged.
			if (!dontActuallyUpgrade)
			{
				m_previousUpgrade = m_nextUpgrade;

				NextUpgradeLevel++;

				// With three steps, finishing the third makes NextUpgradeLevel 3 and sets fully
				// upgraded, while m_nextUpgrade still points at the last step.
				if (NextUpgradeLevel >= m_itemUpgrades.Count)
				{
					m_fullyUpgraded = true;
				}
				else
				{
					m_nextUpgrade = m_itemUpgrades[NextUpgradeLevel];
				}
			}

			IsUpgrading = false;
		}
		
		[ContextMenu("UpgradeIt")]
		public void UpgradeIt()
		{
			// The context-menu action does nothing outside play mode.
			if (!Application.isPlaying)
			{
				return;
			}

			Upgrade(false);
		}

		public void Upgrade(bool fromTaskCompleted)
		{
			// fromTaskCompleted is not used; the item itself is the payload.
			GameEventManager.FireEvent(new Main.CustomEvents.ItemEvent(Main.CustomEvents.ItemEvent.eItemEventType.UpgradeItemFromTask, this));
		}
	}
}
