/*
 * Shows an item's next upgrade with its XP award, upgrade time, standard and rare costs and
 * thumbnail, and forwards a purchase through OnBuyUpgrade. When there is no item or no next
 * upgrade, Setup closes the popup at once through OnClose.
 */
using Main.Rooms.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.ItemUpgrade
{
    public class ItemUpgradeUI : UIScreen
    {
        [SerializeField] private Image m_viewPort;

        [SerializeField]
        private Text m_xpAward;

        [SerializeField] private Text m_upgradeTime;

        [SerializeField]
        private Image m_nextUpgradePreview;

        [SerializeField] 
        private Text m_standardCost;

        [SerializeField] 
        private Text m_rareCost;

        [SerializeField] 
        private Button m_buyUpgradeButton;
        
        [SerializeField]
        private Button m_closeButton;

        private Item m_currentItem;

        public bool UpgradeWasAttempted = false;
        
        public override bool KeepAlive
        {
            get { return false; }
        }

        public UnityEngine.Events.UnityAction OnClose;
        public UnityEngine.Events.UnityAction<Item> OnBuyUpgrade;

        public void Setup(Item item)
        {
            // In both early exits nothing is displayed or wired, and OnClose is called only if it
            // was assigned before Setup.
            if(item == null)
            {
                if (OnClose != null)
                {
                    OnClose();
                }

                return;
            }

            var upgrade = item.NextUpgrade;

            if (upgrade == null)
            {
                if (OnClose != null)
                {
                    OnClose();
                }

                return;
            }

            m_currentItem = item;

            m_xpAward.text = "+" + upgrade.XPAward;
            m_upgradeTime.text = upgrade.UpgradeTime.ToString();
            
            m_standardCost.text = upgrade.CostStandard.ToString();
            m_rareCost.text = upgrade.CostRare.ToString();

            m_nextUpgradePreview.sprite = item.NextUpgrade.UpgradeThumbnail;

            // The lambda captures the item and reads OnBuyUpgrade at click time, so that callback
            // may be assigned after Setup.
            m_buyUpgradeButton.onClick.AddListener(() =>
            {
                if (OnBuyUpgrade != null)
                {
                    OnBuyUpgrade(item);
                }
            });
            
            // Unlike the buy button, the close button gets OnClose's value as it is now.
            m_closeButton.onClick.AddListener(OnClose);
        }
    }
}
