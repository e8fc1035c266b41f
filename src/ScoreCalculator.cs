/*
 * Looks up the points for a score type in the assigned ScoringData and adds them to the current
 * level's session score, with the origin's transform, or null, and the effect colour.
 */
using UnityEngine;
using Utilities.SingletonPattern;

public class ScoreCalculator : MonoBehaviour
{
    [SerializeField]
    private ScoringData m_scoreData;

    public void ScorePoints(GameObject origin, ScoringData.ScoreType scoreType, BoardEffects.EffectColor color)
    {
        SingletonManager.Get<SessionData>().GetCurrentLevelSessionData().ScorePoints(m_scoreData.GetScoreFor(scoreType), origin == null ? null : origin.transform, color);
    }
}
