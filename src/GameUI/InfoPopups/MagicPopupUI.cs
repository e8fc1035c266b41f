/*
 * Shows how much extra magic the player lacks and what it costs in coins, taken from the current
 * price list, and forwards a purchase of exactly that amount through OnBuyMagicClicked.
 */
using Currencies;
using Main.Rooms;
using UnityEngine;
using UnityEngine.UI;
using Utilities.SingletonPattern;

namespace GameUI.InfoPopups
{
    public class MagicPopupUI : UIScreen
    {
        [SerializeField]
        private Text m_excessMagicNeeded;

        [SerializeField]
        private Text m_coinsNeededToBuyExcess;

        [SerializeField]
        private Button m_buyCoinsButton;

        [SerializeField]
        private Button m_closeButton;

        private Currencies.CurrencyManager m_currencyManager;
        
        public UnityEngine.Events.UnityAction<int> OnBuyMagicClicked;
        public UnityEngine.Events.UnityAction OnClose;

        public int MagicNeeded { get; private set; }
        
        public void Setup(int excessMagicNeeded)
        {
            MagicNeeded = excessMagicNeeded;
            
            m_currencyManager = SingletonManager.Get<Currencies.CurrencyManager>();

            m_excessMagicNeeded.text = excessMagicNeeded.ToString();
            int coinValue = m_currencyManager.CurrentPriceList.CalculateCoinValueForMagic(excessMagicNeeded);
            m_coinsNeededToBuyExcess.text = coinValue.ToString();
            
            // The lambda reads OnBuyMagicClicked at click time and passes the amount given to
            // Setup, so this callback can be set after Setup.
            m_buyCoinsButton.onClick.AddListener(() =>
            {
                OnBuyMagicClicked(excessMagicNeeded);
            });
            
            // AddListener receives OnClose's value at this moment, so OnClose must be assigned
            // before Setup for the close button to call it.
            m_closeButton.onClick.AddListener(OnClose);
        }
    }
}
