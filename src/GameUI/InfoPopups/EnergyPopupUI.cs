/*
 * Shows the energy popup. Setup wires the refill and close buttons to the OnBuyMoreEnergy and
 * OnClose callbacks and prints the refill price from the current price list. Update then rewrites
 * the countdown to the next life every frame. Both callbacks are read when a button is clicked, so
 * they may be assigned after Setup. Update uses the currency manager fetched in Setup, so Setup
 * has to run before this component's first Update.
 */
using Main.CustomEvents;
using Main.CustomEvents.EventReciverInterfaces;
using UnityEngine;
using UnityEngine.UI;
using Utilities.SingletonPattern;

namespace GameUI.InfoPopups
{
    public class EnergyPopupUI : UIScreen
    {
        [SerializeField] private Button m_refillEnergyButton;
        [SerializeField] private Text m_refillEnergyCost;
        [SerializeField] private Text m_timeToNextRefill;
        [SerializeField] private Button m_closeButton;

        private Currencies.CurrencyManager m_currencyManager;

        public UnityEngine.Events.UnityAction OnClose;
        public UnityEngine.Events.UnityAction OnBuyMoreEnergy;

        
        public void Setup()
        {
            m_refillEnergyButton.onClick.AddListener(OnRefillClicked);
            m_closeButton.onClick.AddListener(() =>
            {
                if (OnClose != null)
                {
                    OnClose ();
                }
            });
            
            m_currencyManager = SingletonManager.Get<Currencies.CurrencyManager>();

            m_refillEnergyCost.text = m_currencyManager.CurrentPriceList.RefillEnergyCost.ToString();
        }

        private void OnRefillClicked()
        {
            if (OnBuyMoreEnergy != null)
            {
                OnBuyMoreEnergy();
            }
        }

        private void Update()
        {
            if (m_currencyManager.CurrentEnergyRechargeInSeconds > 0)
            {
                // Splits the remaining seconds into zero-padded minutes and seconds; for example,
                // 125 seconds shows as "Time to next life: 02:05".
                string minutes = Mathf.Floor(m_currencyManager.CurrentEnergyRechargeInSeconds/60).ToString("00");
                string seconds = (m_currencyManager.CurrentEnergyRechargeInSeconds%60).ToString("00");

                m_timeToNextRefill.text = "Time to next life: " + minutes + ":" + seconds;
            }
            else
            {
                m_timeToNextRefill.text = "Life Full";
            }
        }
    }
}
