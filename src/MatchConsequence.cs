/*
 * Describes the outcome of a match of at least a given size: the piece or modification it creates,
 * the score type, the sound and the board effect. Vertical and horizontal variants are chosen by a
 * flag.
 */
using UnityEngine;

public class MatchConsequence : ScriptableObject 
{
    [SerializeField]
    private int m_numInCombo;

    [SerializeField]
    private bool m_mustBeLine;

    [SerializeField]
    private PieceTypeReference m_consequencePieceREF;

    [SerializeField]
    private PieceModificationReference m_consequenceModificationVerticalREF;

    [SerializeField]
    private PieceModificationReference m_consequenceModificationHorizontalREF;

    [SerializeField]
    private ScoringData.ScoreType m_scoreGiven;

    [SerializeField]
    private string m_consequenceSFX;

	
	[SerializeField]
	private BoardEffects.EffectType m_effectTypeVertical;
	
	[SerializeField]
	private BoardEffects.EffectType m_effectTypeHorizontal;

    /// <summary>
    /// num must reach m_numInCombo, and with m_mustBeLine, numInLine must reach it too. Example
    /// with 5 required and the line rule: 6 pieces with 4 in a line fail, and 6 with 5 in a line
    /// pass.
    /// </summary>
    public bool Matches(int num, int numInLine)
    {
        if(num >= m_numInCombo)
        {
            if(m_mustBeLine)
            {
                if(numInLine >= m_numInCombo)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }

    public PieceType GetConsequencePiece()
    {
        return m_consequencePieceREF.Get();
    }

    /// <summary>
    /// true selects the vertical reference and false the horizontal one; the same flag picks the
    /// effect in GetEffectType.
    /// </summary>
    public PieceModification GetConsequenceModification(bool vertical)
    {
        return vertical ? m_consequenceModificationVerticalREF.Get() : m_consequenceModificationHorizontalREF.Get();
    }

    public ScoringData.ScoreType GetScoreType()
    {
        return m_scoreGiven;
    }
    
    public string GetConsequenceSFX()
    {
        return m_consequenceSFX;
    }
	
	public BoardEffects.EffectType GetEffectType(bool vertical)
	{
	    return vertical ? m_effectTypeVertical : m_effectTypeHorizontal;
	}
}
