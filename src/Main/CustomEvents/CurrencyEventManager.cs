/*
 * Turns shortage events into purchase popups. Magic, coin and energy shortages each open their own
 * popup through the UICoordinator. Its handlers call CurrencyManager to make the purchase and pass
 * the caller's bool callback through so it learns the result. Each popup is stored in a field so
 * its handlers can close it later.
 */
namespace Main.CustomEvents
{
    using GameUI;
    using UnityEngine;
    using GameUI.InfoPopups;
    using Main.CustomEvents.EventReciverInterfaces;
    using Main.Rooms.Items;
    using UnityEngine.Events;
    using Utilities.SingletonPattern;

    /// <summary>
    /// This a facilitator class that will handle common functional call backs of panels in different situations.
    /// </summary>
    public class CurrencyEventManager : MonoBehaviour, IGameEventReceiver<CurrencyEvent>
    {
        [SerializeField]
        private BuyCoinsPopupUI m_buyCoinsPopupPrefab;  
        [SerializeField]
        private MagicPopupUI m_getMoreMagicPopupPrefab;
        [SerializeField]
        private EnergyPopupUI m_getMoreEnergyPopupPrefab;
        [SerializeField]
        private Currencies.CurrencyManager m_currencyManager;
        [SerializeField]
        private UICoordinator m_uiCoordinator;

        private MagicPopupUI m_getMoreMagicPopup;
        private BuyCoinsPopupUI m_buyMoreCoinsPopup;
        private EnergyPopupUI m_getMoreEnergyPopup;

        void Awake()
        {
            // Registration happens in Awake, so shortage events fired before this object wakes are
            // not handled.
            GameEventManager.RegisterForEvents(this);
            
        }

        /// <summary>
        /// Only the first matching branch runs, so an event that carries several flags is handled
        /// as a magic shortage before coins and energy.
        /// </summary>
        public void OnEventReceived(CurrencyEvent eventData)
        {
            if(eventData.IsEventType(CurrencyEvent.eEventInfo.NotEnoughMagicForUpgrade))
            {
                // The expected payload is an object array holding the Item and then a
                // UnityAction<bool> callback.
                OnNotEnoughMagicForItemUpgrade(eventData.GetPayloadAs<object[]>());
            }
            else if(eventData.IsEventType(CurrencyEvent.eEventInfo.NotEnoughCoins))
            {
                OnNotEnoughCoins(eventData.GetPayloadAs<object[]>());
            }
            else if(eventData.IsEventType(CurrencyEvent.eEventInfo.GetMoreEnergy))
            {
                // For energy, the payload is the callback itself, not an array.
                OnNotEnoughEnergyForLevel(eventData.GetPayloadAs<UnityAction<bool>>());
            }
        }

        void OnNotEnoughEnergyForLevel(UnityAction<bool> callBack)
        {
            m_getMoreEnergyPopup = m_uiCoordinator.Open<EnergyPopupUI>(m_getMoreEnergyPopupPrefab);
            // Closing this popup does not call the callback, unlike the coin and magic popups.
            m_getMoreEnergyPopup.OnClose = () => {
                m_uiCoordinator.Close(m_getMoreEnergyPopup);
            };
            m_getMoreEnergyPopup.OnBuyMoreEnergy = () => {
                OnClickBuyMoreEnergy(callBack);
            };
            m_getMoreEnergyPopup.Setup();
        }

        void OnNotEnoughCoins( object[] payload)
        {
            // Yields null when the first element is not a BoxedValue, and that null is passed on
            // to the popup's Setup.
            int? coinsNeeded = (payload[0] as GameEvent.BoxedValue)?.IntValue;
            UnityAction<bool> callBack = payload[1] as UnityAction<bool>;

            m_buyMoreCoinsPopup = m_uiCoordinator.Open<BuyCoinsPopupUI>(m_buyCoinsPopupPrefab);
            // If the popup returns a product name, the coin pack is bought with the callback;
            // otherwise the callback gets false. The popup closes in both cases.
            m_buyMoreCoinsPopup.OnClose = (hasBoughtCoins, productName) =>
            {
                if (!string.IsNullOrEmpty(productName))
                {
                    m_currencyManager.BuyCoinPack(productName, callBack);
                }
                else if( callBack != null)
                {
                    callBack(false);
                }
                m_uiCoordinator.Close(m_buyMoreCoinsPopup);
            };
            m_buyMoreCoinsPopup.Setup(coinsNeeded);
        }

        void OnNotEnoughMagicForItemUpgrade(object[] payload)
        {
            // A null payload returns without calling any callback.
            if (payload == null)
                return;

            Item item = payload[0] as Item;
            UnityAction<bool> callBack = payload[1] as UnityAction<bool>;
            if (item != null)
            {
                   
                    m_getMoreMagicPopup = m_uiCoordinator.Open<MagicPopupUI>(m_getMoreMagicPopupPrefab);
                    m_getMoreMagicPopup.OnBuyMagicClicked = (magicNeeded) => {
                        OnClickBuyMagicForItemUpgrade(item, callBack, magicNeeded);
                    };
                    // Uses += rather than =, so this handler is added to any OnClose handlers the
                    // popup already has.
                    m_getMoreMagicPopup.OnClose += () =>
                    {
                        if (callBack != null)
                            callBack(false);
                        m_uiCoordinator.Close(m_getMoreMagicPopup);
                    };
                    // Opens the popup with the shortfall. Example: an upgrade costing 120 with a
                    // balance of 80 gives 40.
                    m_getMoreMagicPopup.Setup(item.NextUpgrade.CostStandard - m_currencyManager.MagicBalance);
               
            }
            else if (callBack != null)
            {
                callBack(false);
            }
        }


        void OnClickBuyMoreEnergy(UnityAction<bool> callBack)
        {
            m_currencyManager.BuyEnergy(callBack);
            // The popup closes right away; the outcome of the purchase reaches only the callback.
            m_uiCoordinator.Close(m_getMoreEnergyPopup);
        }

        void OnClickBuyMagicForItemUpgrade(Item item, UnityAction<bool> callBack, int magicNeeded)
        {
            // The upgrade is bought only after the magic purchase succeeds; a failed magic
            // purchase reports false to the callback.
            m_currencyManager.BuyMagic(magicNeeded, (hasBoughtMagic) =>
            {
                if (hasBoughtMagic)
                    m_currencyManager.BuyItemUpgrade(item, callBack);
                else if (callBack != null)
                    callBack(false);
            });
            // Closed straight after the purchase starts, without waiting for BuyMagic's callback.
            m_uiCoordinator.Close(m_getMoreMagicPopup);
        }


    }
}
