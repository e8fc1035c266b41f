/*
 * Builds the popup shown when a level is failed, and serves as the base for the quit-level popup.
 * Setup stores the level and wires the continue and close buttons. It shows the mana bar only when
 * the level has mana to collect, prices five extra moves and optionally locks the continue button.
 * It then calls SetupUI, which fills the title and goal icons from the board's rule data. UpdateUI
 * can later redraw the bar with collected mana plus common magic. Subclasses change the title
 * through TitleText and may override Setup and UpdateUI.
 */
using System;
using System.Collections.Generic;
using static GameRules;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.SingletonPattern;

namespace GameUI.InfoPopups
{
    public class OutOfMovesPopupUI : UIScreen
    {
        [SerializeField] protected ProgressBarUI m_progressBarUI;

        [SerializeField] private Text m_title;
        
        [SerializeField] private Text m_levelType;
        
        [SerializeField] private Text m_extraMovesCost;

        [SerializeField] private Text m_extraMovesAmount;

        [SerializeField] private Button m_tapToContinue;

        [SerializeField] private Text m_buttonText;

        [SerializeField]
        private Button m_closeButton;
		
		private LevelReference m_failedLevel;
        private float m_currentTotalMana;

        /// <summary>
        /// One slot per goal shown; harvest targets beyond the number of slots are not displayed.
        /// </summary>
        [SerializeField] private GameObject[] m_targetRoots;

        private Currencies.CurrencyManager m_currencyManager;

        public bool HasContinued = false;
        
        public UnityEngine.Events.UnityAction OnClose;
        public UnityEngine.Events.UnityAction Continue;

        /// <summary>
        /// Collects every sprite assigned to a goal icon during SetupUI.
        /// </summary>
        private List <Sprite> m_loadedSprites = new List<Sprite>();

        public override RenderMode RenderIn
        {
            get { return RenderMode.ScreenSpaceOverlay; }
        }
		
		/// <summary>
		/// Read by SetupUI, after Level is already set, so an override can build a title from the
		/// level.
		/// </summary>
		protected virtual string TitleText
        {
            get { return "Out of Moves"; }
        }

        public LevelReference Level
        {
            get { return m_failedLevel; }
        }
        
        public virtual void Setup(LevelReference failedLevel, bool disableButton = true)
        {
            m_failedLevel = failedLevel;
            // AddListener takes the current values of Continue and OnClose, so both must be
            // assigned before Setup; assigning them later does not reach these buttons.
            m_tapToContinue.onClick.AddListener(Continue);
            m_closeButton.onClick.AddListener(OnClose);
            m_currentTotalMana = m_failedLevel.TotalCollectedMana;
            m_currencyManager = SingletonManager.Get<Currencies.CurrencyManager>();

            m_progressBarUI.gameObject.SetActive(failedLevel.TotalAvailableMana > 0);
            
            // Both labels are optional and are skipped when not wired; they use the same five
            // extra moves, so the cost shown is the price list's value for 5 moves.
            if (m_extraMovesAmount != null)
            {
                m_extraMovesAmount.text = "+" + 5.ToString();
            }
           
            if (m_extraMovesCost != null)
            {
                m_extraMovesCost.text = m_currencyManager.CurrentPriceList.CalculateCoinValueForExtraMoves(5).ToString();
            }

            // disableButton defaults to true, so unless a caller passes false the continue button
            // is left non-interactive with its label set to "Locked".
            if(disableButton)
            {
                m_tapToContinue.interactable = false;
                m_buttonText.text = "Locked";
            }

            m_progressBarUI.SetProgressNumbers(m_currentTotalMana, m_failedLevel.TotalAvailableMana);

            // Runs last because SetupUI reads Level and TitleText, which depend on m_failedLevel
            // set above.
            SetupUI();
        }

        private void SetupUI()
        {
            m_title.text = TitleText;

            // All goal slots start hidden; only the harvest case turns slots back on.
            foreach (GameObject go in m_targetRoots)
            {
                go.SetActive(false);
            }

            RuleData ruleData = Level.GetBoard().m_ruleData;


            // Only Harvest and Clear change the goal label; the other listed rules leave
            // m_levelType as it is, and any value outside the listed cases throws.
            switch (ruleData.m_ruleSelection)
            {
                case RuleSelection.ScoreMoveLimit:
                    break;
                case RuleSelection.Endless:
                    break;
                case RuleSelection.Harvest:
                    m_levelType.text = "Collected:";
                    
                    for (int i = 0; i < ruleData.m_harvestTargets.Length; i++)
                    {
                        RuleData.HarvestTarget target = ruleData.m_harvestTargets[i];
                        // Each target's tracker is looked up from its first harvestable reference
                        // only, and the lookup runs even for targets that get no slot.
                        GameRuleHarvest.HarvestTargetTracker tracker = SingletonManager.Get<GUIGameInterface>().GetTrackerForHarvestable((Harvestable)target.m_harvestableREFs[0]);

                        if (i < m_targetRoots.Length)
                        {
                            GameObject targetGo = m_targetRoots[i];
                            targetGo.SetActive(true);

                            Text targetText = targetGo.GetComponentInChildren<Text>();
                            if (targetText != null)
                            {
                                // Shows progress such as "3/10" for 3 harvested against a target
                                // of 10.
                                targetText.text = string.Format("{0}/{1}", tracker.TotalHarvested, tracker.Target);
                            }

                            // The icon is optional: a slot with no child named "Icon", no Image on
                            // that child, or no sprite found keeps its current image.
                            Transform iconT = targetGo.transform.Find("Icon");
                            if (iconT != null)
                            {
                                Image targetImage = iconT.GetComponent<Image>();
                                if (targetImage != null)
                                {
                                    Sprite s = SingletonManager.Get<TextureResources>()
                                        .GetSprite(target.m_harvestableREFs[0].Get().GetTextureName());
                                    if (s != null)
                                    {
                                        targetImage.sprite = s;
                                        m_loadedSprites.Add(s);
                                    }
                                }
                            }
                        }
                    }

                    break;
                case RuleSelection.Clear:
                    m_levelType.text = "Clear:";
                    break;
                case RuleSelection.Dig:
                    break;
                case RuleSelection.OrderedSpecifiedMatches:
                    break;
                case RuleSelection.MultiPlayGather:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public virtual void UpdateUI()
        {
            // Adds common magic to the level's collected mana; ProgressBarUI clamps the sum to the
            // total, so 8 collected plus 4 common with 10 available shows 10 / 10.
            m_progressBarUI.SetProgressNumbers(Level.TotalCollectedMana + SingletonManager.Get<GUIGameInterface>().GetCommonMagic(), Level.TotalAvailableMana);
        }
    }
}
