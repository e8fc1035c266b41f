/*
 * Picks the active rule from the child components by matching each one's rule type against the
 * board template's selection, then resets that rule and hands it the template's rule data.
 */
using UnityEngine;
using Utilities.SingletonPattern;

public class GameRuleSelection : MonoBehaviour
{
    GameRules[] m_rules;

    GameRules m_currentRules;
    
    GameRules[] Rules
    {
        get
        {
            // Children are looked up once, on first use, and then cached.
            if(m_rules==null)
            {
                m_rules = GetComponentsInChildren<GameRules>();
            }
        
            return m_rules;
        }
    }

    public void SetRuleData(BoardTemplate board)
    {
        GameRules.RuleData rule = board.m_ruleData;

        // When several children match, the last one becomes current; when none match, the previous
        // current rule stays.
        foreach (GameRules gamerule in Rules)
        {
            if (gamerule.GetRuleType() == rule.m_ruleSelection)
            {
                gamerule.Reset();
                gamerule.SetRuleData(rule);
                m_currentRules = gamerule;
            }
        }
    }

    public GameRules GetCurrentRules()
    {
        return m_currentRules;
    }
}
