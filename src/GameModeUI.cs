/*
 * Shows this object's children only when the board's rule selection equals m_ruleSet. A null board
 * or null rule data hides them. OnEnable reapplies the last board passed in, so a re-enabled panel
 * matches it.
 */
using ZalviZo;
using UnityEngine;

public class GameModeUI : MonoBehaviour
{
    [SerializeField]
    private GameRules.RuleSelection m_ruleSet;

    private BoardTemplate m_cachedTemplate;

    public void SetUp(BoardTemplate board) {
        m_cachedTemplate = board;
        GameRules.RuleData ruleset = m_cachedTemplate != null ? m_cachedTemplate.m_ruleData : null;

        bool active = false;
        if (ruleset != null) {
            active = ruleset.m_ruleSelection == m_ruleSet;
        }

        foreach (Transform child in transform) {
            child.gameObject.SetActive(active);
        }
    }

    private void OnEnable() {
        SetUp(m_cachedTemplate);
    }
}
