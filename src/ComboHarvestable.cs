/*
 * A harvestable combo asset that ties one piece type to a reward kind and strength. A combo step
 * accepts a piece when it matches the configured type, and the reward value switches between the
 * regular and super amounts depending on whether a super-combo upgrade name is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.SingletonPattern;

public class ComboHarvestable : Harvestable
{
    public enum ComboResultType
    {
        AddMoves,
        AddPoints,
        AddSpecials,
        RemoveBlockers,
        AddBeans,
        AddExtremeMoves,
        SpecialEventCombo
    }

    [SerializeField]
    protected BoardEffects.EffectColor m_effectColor;

    [SerializeField]
    private PieceTypeReference m_pieceType;

    [SerializeField]
    private string m_textureName;

    [SerializeField]
    private string m_superComboUpgradeName;

    [SerializeField]
    private string m_resultIconName;

    [SerializeField]
    private int m_regularComboEffectiveness;

    [SerializeField]
    private int m_superComboEffectiveness;

    [SerializeField]
    private ComboResultType m_resultType;

    public string GetIconSprite()
    {
        return m_resultIconName;
    }

    public ComboResultType GetResultType()
    {
        return m_resultType;
    }

    /// <summary>
    /// Delegates to PieceType.Matches on the configured type, so a matches-all piece on either side
    /// also passes.
    /// </summary>
    public bool CheckValidForComboStep(PieceType pt)
    {
        return m_pieceType.Get().Matches(pt);
    }

    public PieceType GetPieceForComboStep()
    {
        return m_pieceType.Get();
    }

    public override string GetTextureName()
    {
        return m_textureName;
    }

    /// <summary>
    /// Any non-empty upgrade name makes this a super combo; the name's text is not otherwise read
    /// here.
    /// </summary>
    public bool IsSuperCombo()
    {
        return !(string.IsNullOrEmpty(m_superComboUpgradeName));
    }

    public int GetEffectiveness()
    {
        if(IsSuperCombo())
        {
            return m_superComboEffectiveness;
        }
        else
        {
            return m_regularComboEffectiveness;
        }
    }

    public BoardEffects.EffectColor GetEffectColor()
    {
        return m_effectColor;
    }
}
