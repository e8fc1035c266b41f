/*
 * Shows its earnt artwork once a challenge score reaches the target of the reward tier given to
 * Setup, which must be called before UpdateScore.
 */
using UnityEngine;

/// <summary>
/// Any UI for Daily Challenge rewards will use this.
/// </summary>
public class DailyChallengeRewardItem : MonoBehaviour
{

	[SerializeField]
	GameObject m_earntHierarchy;

	GameRules.RuleData.GatherTarget.RewardTier m_rewardTier;

	/// <summary>
	/// Automatically called by DailyChallengeRewardDisplayController. Presumes the glow and earnt bits are turned off on instantition.
	/// </summary>
	public void Setup (GameRules.RuleData.GatherTarget.RewardTier rt)
	{
		m_rewardTier = rt;
	}

	/// <summary>
	/// Call by ChallengeRewardDisplayController to update the state artwork based in current challenge score
	/// </summary>
    public void UpdateScore(int score)
    {
        // The check is inclusive: with a target of 50, a score of 50 shows the earnt hierarchy and
        // 49 hides it.
        bool isActive = (score >= m_rewardTier.m_target);
        
        m_earntHierarchy.SetActive(isActive);
    }
}
