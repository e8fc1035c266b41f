/*
 * Fills the popup shown before a level starts: the level title, the goals taken from the board's
 * rule data and, for a retry, the retry label and the lost-life hierarchy. The play and close
 * buttons are wired last to OnPlayClicked and OnClose. AddListener receives their values at that
 * moment, so both must already be assigned. PlayButton exposes the play button's transform so
 * other code can locate it.
 */
using System;
using System.Collections.Generic;
using static GameRules;
using UnityEngine;
using UnityEngine.UI;
using Utilities.SingletonPattern;

namespace GameUI.InfoPopups
{
    public class PregamePopupUI : UIScreen
    {
        [SerializeField]
        private Text m_buttonText;

        [SerializeField]
        private Text m_levelTitle;

        [SerializeField]
        private Text m_levelType;

        [SerializeField] private Button m_playButton;

        [SerializeField]
        private Button m_closeButton;

        [SerializeField] 
        private GameObject m_lostLifeHierarchy;

        public Transform PlayButton
        {
            get { return m_playButton.transform; }
        }

        [SerializeField]
        private GameObject[] m_targetRoots;

        public UnityEngine.Events.UnityAction OnClose;
        public UnityEngine.Events.UnityAction OnPlayClicked;

        /// <summary>
        /// Holds every sprite assigned to a goal icon during Setup.
        /// </summary>
        private List <Sprite> m_loadedSprites = new List<Sprite>();

        public override RenderMode RenderIn
        {
            get { return RenderMode.ScreenSpaceCamera; }
        }

        public void Setup(LevelReference level, bool retry = false)
        {
            // Every goal slot starts hidden, and only the harvest case shows any of them again.
            foreach (GameObject go in m_targetRoots)
            {
                go.SetActive(false);
            }

            RuleData ruleData = level.GetBoard().m_ruleData;

            // Level indices start at 0, so index 0 is titled "Level 1".
            m_levelTitle.text = string.Format("Level {0}", level.GetIndex() + 1);

            // Harvest and Clear set the goal label; the other listed rules leave it untouched, and
            // an unlisted value throws ArgumentOutOfRangeException before the buttons are wired.
            switch (ruleData.m_ruleSelection)
            {
                case RuleSelection.ScoreMoveLimit:
                    break;
                case RuleSelection.Endless:
                    break;
                case RuleSelection.Harvest:
                    m_levelType.text = "Collect:";
                    
                    for (int i = 0; i < ruleData.m_harvestTargets.Length; i++)
                    {
                        RuleData.HarvestTarget target = ruleData.m_harvestTargets[i];

                        // Targets beyond the number of slots are skipped, so with 4 targets and 3
                        // slots only the first 3 are shown.
                        if (i < m_targetRoots.Length)
                        {
                            GameObject targetGo = m_targetRoots[i];
                            targetGo.SetActive(true);
                            
                            Text targetText = targetGo.GetComponentInChildren<Text>();
                            if (targetText != null)
                            {
                                // Shows only the required count, whereas the out-of-moves popup
                                // shows harvested over target.
                                targetText.text = target.m_totalRequired.ToString();
                            }

                            // The icon uses the texture of the target's first harvestable
                            // reference; a missing "Icon" child, Image or sprite leaves the slot's
                            // image unchanged.
                            Transform iconT = targetGo.transform.Find("Icon");
                            if (iconT != null)
                            {
                                Image targetImage = iconT.GetComponent<Image>();
                                if (targetImage != null)
                                {
                                    Sprite s = SingletonManager.Get<Utilities.TextureResources>()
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

            // Without retry, the button text and lost-life hierarchy are not touched and keep
            // whatever state the prefab had.
            if (retry)
            {
                m_buttonText.text = "Retry";
                m_lostLifeHierarchy.SetActive(true);
            }
            
            m_playButton.onClick.AddListener(OnPlayClicked);
            m_closeButton.onClick.AddListener(OnClose);
        }
    }
}
