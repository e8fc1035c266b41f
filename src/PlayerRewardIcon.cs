/*
 * Shows a reward's quantity on its icon label.
 */
using UnityEngine;

public class PlayerRewardIcon : MonoBehaviour 
{
    [SerializeField]
    private tk2dBaseSprite m_itemSprite;
    [SerializeField]
    private tk2dTextMesh m_quantityLabel;

    private PlayerReward m_reward;

    public void SetUp(PlayerReward reward)
    {
        m_reward = reward;

        // The n0 format adds group separators and no decimals, e.g. 12345 shows as 12,345 in
        // English cultures.
        m_quantityLabel.text = string.Format("{0:n0}", m_reward.GetRewardValue());
    }
}
