/*
 * Asset mapping score types to point values; GetScoreFor reads a value by type, and SetScoreData
 * replaces the whole table.
 */
using UnityEngine;

public class ScoringData : ScriptableObject 
{
	public enum ScoreType
	{
	    BaseMatchThree,
	    MultipleMatchBonus,
	    CascadeBonus,
	    CascadeBonusIncrease,
	    MatchFour,
	    MatchLorT,
        MatchFive,
        StripedDetonationBase,
        StripedDetonationPerGem,
        GlowingDetonationBase,
        GlowingDetonationPerGem,
        OpalDetonationBase,
        OpalDetonationPerGem,
        StripedStripedBase,
        StripedStripedPerGem,
        StripedGlowingBase,
        StripedGlowingPerGem,
        StripedOpalBase,
        StripedOpalPerGem,
        GlowingGlowingBase,
        GlowingGlowingPerGem,
        GlowingOpalBase,
        GlowingOpalPerGem,
        OpalOpalBase,
        OpalOpalPerGem,
        LastHurrahMoveBonus,
        None
	}

    [System.Serializable]
    public class ScoreData
    {
	    [SerializeField]
	    public ScoreType m_scoreType;

	    [SerializeField]
	    public int m_scoreValue;
    }

    [SerializeField]
    private ScoreData[] m_scoreData;

    /// <summary>
    /// Scans every entry, so a later entry of the same type overrides an earlier one, and a missing
    /// type scores 0. Example: MatchFour entries of 60 and then 80 give 80.
    /// </summary>
    public int GetScoreFor(ScoreType type)
    {
        int score = 0;

        foreach(ScoreData scoredata in m_scoreData)
        {
            if(scoredata.m_scoreType == type)
            {
                score = scoredata.m_scoreValue;
            }
        }

        return score;
    }

    /// <summary>
    /// Stores the given array itself in place of the serialized table.
    /// </summary>
    public void SetScoreData(ScoreData[] data)
    {
        m_scoreData = data;
    }
}
