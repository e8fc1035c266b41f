/*
 * Shows a coin-pack purchase popup in which Setup switches off all four pack buttons and labels
 * them "Locked", so in this code only the close button responds. Closing reports (false, null)
 * through OnClose, and OnBuyClicked reports (true, product name) through the same callback. The
 * close handler reads OnClose at click time, so the callback may be assigned before or after
 * Setup.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.SingletonPattern;

namespace GameUI.InfoPopups
{
    public class BuyCoinsPopupUI : UIScreen
    {
        [SerializeField]
        private Button m_buyTinyPack;

        [SerializeField]
        private Text m_tinyPackCost;

        [SerializeField]
        private Button m_buySmallPack;

        [SerializeField]
        private Text m_smallPackCost;

        [SerializeField]
        private Button m_buyMediumPack;

        [SerializeField]
        private Text m_medPackCost;

        [SerializeField]
        private Button m_buyLargePack;

        [SerializeField]
        private Text m_largePackCost;

        [SerializeField]
        private Button m_closeButton;

        private Currencies.CurrencyManager m_currencyManager;

        public override RenderMode RenderIn
        {
            get { return RenderMode.ScreenSpaceOverlay; }
        }

        public UnityEngine.Events.UnityAction<bool, string> OnClose;

        private void OnBuyClicked(TorroVel.CommerceProduct prod)
        {
            if (OnClose != null)
            {
                OnClose(true, prod.name);
            }
        }

        private void LockButton(Button b)
        {
            b.interactable = false;
            // GetComponentInChildren searches the button's parent first and then its children, so
            // the "Locked" text goes to the first Text found under the parent, which need not be
            // inside the button itself.
            b.transform.parent.GetComponentInChildren<Text>().text = "Locked";
        }
        
        public void Setup(int? coinsNeeded)
        {
            m_closeButton.onClick.AddListener(() =>
            {
                if (OnClose != null)
                {
                    OnClose(false,null);
                }
            });
            
            m_currencyManager = SingletonManager.Get<Currencies.CurrencyManager>();
            LockButton(m_buyTinyPack);
            LockButton(m_buySmallPack);
            LockButton(m_buyMediumPack);
            LockButton(m_buyLargePack);
        }
    }
}
