/*
 * Turns item events into upgrade flows. A click on an item with a purchasable next upgrade moves
 * the camera to it and opens the upgrade screen, buying from that screen runs the upgrade, and a
 * task-triggered upgrade runs it without the screen. m_upgradeUI and m_openingUpgradeUI together
 * keep a second screen from opening. Closing, a failed purchase and a finished upgrade all end in
 * ItemUpgradeFinished.
 */
namespace Main.CustomEvents
{ // Shortcuts: m_.
    using System.Collections;
    using CustomEvents.EventReciverInterfaces;
    using GameUI;
    using GameUI.GameHub;
    using GameUI.ItemUpgrade;
    using Rooms.Items;
    using UnityEngine;
    using UnityEngine.Events;

    public class ItemEventManager : MonoBehaviour, IGameEventReceiver<ItemEvent>
    {
        [SerializeField] private ItemUpgradeUI m_itemUpgradePrefab;
        private           ItemUpgradeUI        m_upgradeUI;
        /// <summary>
        /// True only during the camera move in OnClickItem, before m_upgradeUI exists, so clicks in
        /// that window are ignored.
        /// </summary>
        private bool m_openingUpgradeUI;
        [SerializeField] private UICoordinator     m_uiCoordinator;
        [SerializeField] private Currencies.CurrencyManager m_currencyManager;

        private void Awake()
        {
            GameEventManager.RegisterForEvents(this);
        }

        public void OnEventReceived(ItemEvent eventData)
        {
            if (eventData.IsEventType(ItemEvent.eItemEventType.ClickedItem))
            {
                if (m_upgradeUI == null && !m_openingUpgradeUI)
                {
                    // The click payload is expected as an object array with the Item at index 0
                    // and the clicked GameObject at index 1.
                    var vals = eventData.GetPayloadAs<object[]>();
                    var item = vals[0] as Item;
                    var clickedObject = vals[1] as GameObject;
                    if (item != null && item.NextUpgrade.IsPurchasable)
                    {
                        CoroutineRunner.Run(OnClickItem(item, clickedObject));
                    }
                }
            }
            else if (eventData.IsEventType(ItemEvent.eItemEventType.UpgradeItemFromTask))
            {
                // Here the payload is the Item itself; nothing is bought and UpgradeItem runs with
                // isFromTask set.
                var item = eventData.GetPayloadAs<Item>();
                if (item != null)
                {
                    m_uiCoordinator.HubShow(HubUI.eHubElements.PrestigeUI | HubUI.eHubElements.CommonMagicUI, additive: false);
                    CoroutineRunner.Run(UpgradeItem(item, true));
                }
            }
        }

        private IEnumerator OnClickItem(Item i, GameObject gameObject)
        {
            m_openingUpgradeUI = true;
            m_uiCoordinator.HubShow(HubUI.eHubElements.PrestigeUI | HubUI.eHubElements.CommonMagicUI, additive: false);
            yield return CoroutineRunner.Run(MoveCameraToItem(i, gameObject));
            m_openingUpgradeUI = false;
            m_upgradeUI = m_uiCoordinator.Open<ItemUpgradeUI>(m_itemUpgradePrefab);
            // Closing without buying returns the camera to the room; the successful-purchase path
            // leaves the camera where it is.
            m_upgradeUI.OnClose = () => ItemUpgradeFinished(returnCamera: true);
            m_upgradeUI.OnBuyUpgrade = OnBuyItemUpgradeClicked;
            m_upgradeUI.Setup(i);
        }

        private IEnumerator MoveCameraToItem(Item i, GameObject go)
        {
            // The camera anchor is a child named UpgradeUIView, looked up first on the clicked
            // object and then on the object behind the item's runtime link; with neither, the
            // camera goes back to the room point.
            Transform upgradeViewTransform = go.transform.Find("UpgradeUIView");
            if (upgradeViewTransform == null)
            {
                upgradeViewTransform = i.m_runtimeLink.Get().transform.Find("UpgradeUIView");
            }
            if (upgradeViewTransform != null)
            {
                yield return CoroutineRunner.Run(MapCamera.Instance.FocusOnPoint(upgradeViewTransform.position, upgradeViewTransform.rotation));
            }
            else
            {
                yield return CoroutineRunner.Run(MapCamera.Instance.ReturnToRoomPoint());
            }
        }

        private void OnBuyItemUpgradeClicked(Item i)
        {
            m_currencyManager.BuyItemUpgrade(i, (hasBoughtUpgrade) =>
            {
                // On success the screen is hidden, not closed, so m_upgradeUI stays set until
                // ItemUpgradeFinished closes it after the upgrade.
                if (hasBoughtUpgrade)
                {
                    m_uiCoordinator.OpenScreen(m_upgradeUI);
                    m_uiCoordinator.HubShow(HubUI.eHubElements.PrestigeUI | HubUI.eHubElements.CommonMagicUI, additive: false);
                    m_upgradeUI.Hide();
                    AnalyticData data = new AnalyticData();
                    // Read before UpgradeItem runs, so the analytics carry the level and standard
                    // cost of the upgrade being bought.
                    data.SetItemUpgrade(i.Id, i.NextUpgradeLevel, i.NextUpgrade.CostStandard);
                    GameEventManager.FireEvent<AnalyticEvent>(new AnalyticEvent(AnalyticEvent.eAnalyticEvent.UpgradePurchased, data));
                    CoroutineRunner.Run(UpgradeItem(i));
                }
                else
                {
                    ItemUpgradeFinished(returnCamera: true);
                }
            });
        }

        private IEnumerator UpgradeItem(Item i, bool isFromTask = false)
        {
            // The UI lock and disabled map clicks hold for the whole upgrade coroutine and are
            // released before the rewards and finish event.
            m_uiCoordinator.RequestLock(this);
            MapCamera.Instance.DisableClicks();
            GameEventManager.FireEvent<ItemEvent>(new ItemEvent(ItemEvent.eItemEventType.UpgradeStarted, i));
            yield return CoroutineRunner.Run(i.UpgradeCoroutine(isFromTask));
            m_uiCoordinator.ReleaseLock(this);
            MapCamera.Instance.EnableClicks();
            m_currencyManager.AddPrestige(i.PreviousUpgrade.XPAward);
            ItemUpgradeFinished();
            GameEventManager.FireEvent<ItemEvent>(new ItemEvent(ItemEvent.eItemEventType.UpgradeFinished, i));
        }

        private void ItemUpgradeFinished(bool returnCamera = false)
        {
            if (returnCamera)
            {
                CoroutineRunner.Run(MapCamera.Instance.ReturnToRoomPoint());
            }
            // The task path never opens the screen, so it reaches the else branch and gets the
            // full hub back.
            if (m_upgradeUI != null)
            {
                m_uiCoordinator.Close(m_upgradeUI);
                m_upgradeUI = null;
            }
            else
            {
                m_uiCoordinator.HubShow(HubUI.eHubElements.All, additive: false);
            }
        }
    }
}
