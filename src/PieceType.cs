/*
 * Asset describing one kind of board piece: its textures, matching rules, movement and falling
 * flags, starting health, forced modifications, the piece a match creates, and its audio events.
 * Board code reads most of these through getters; Matches and the health-aware GetTextureName hold
 * the only logic.
 */
using UnityEngine;

public class PieceType : Harvestable
{
    [SerializeField]
    public BoardEffects.EffectColor m_effectColor;

    [SerializeField]
    public BoardEffects.EffectType m_damageEffect;

    [SerializeField]
    private string m_textureName;

    /// <summary>
    /// Indexed by health in GetTextureName.
    /// </summary>
    [SerializeField]
    private string[] m_damageTextureNames;

    [SerializeField]
    private bool m_matchesAll;

    [SerializeField]
    private bool m_doesNotMatch;

    [SerializeField]
    private bool m_userMoveable;

    [SerializeField]
    private bool m_doesDrop;

    /// <summary>
    /// Starting health for pieces of this type, read through GetHealth.
    /// </summary>
    [SerializeField]
    private int m_health;

    [SerializeField]
    private bool m_chameleon;

    [SerializeField]
    private bool m_invincible;

    [SerializeField]
    private bool m_semiInvincible;

    [SerializeField]
    private bool m_doNotCopyByChameleon;

    [SerializeField]
    private bool m_dropOffBoard;

    [SerializeField]
    private bool m_riseOffBoard;

    [SerializeField]
    private BehaviourModificationReference m_alwaysHaveModificationREF;

    [SerializeField]
    private PieceModificationReference m_alwaysSpecialREF;

    [SerializeField]
    private bool m_blockFallthrough;

    [SerializeField]
    private bool m_dontPlace;

    [SerializeField]
    private PieceTypeReference m_matchCreatesREF;

	[SerializeField]
	private BoardEffects.EffectType m_matchCreatesEffect;

    [SerializeField]
    private bool m_instantlyDestroysItself;

    [SerializeField]
    private string m_landAudioEvent;

    [SerializeField]
    private string m_moveAudioEvent;

    [SerializeField]
    private string m_destroyAudioEvent;

    [SerializeField]
    private string m_damageAudioEvent;

    [SerializeField]
    private string m_changePieceAudioEvent;

    /// <summary>
    /// Returns the base texture when there are no damage textures or health is -1. Otherwise health
    /// indexes the damage textures, and negative values other than -1 are clamped to 0: health 2
    /// gives entry 2, and health -3 gives entry 0.
    /// </summary>
    public string GetTextureName(int health)
    {
        if (m_damageTextureNames == null || m_damageTextureNames.Length == 0 || health == -1)
        {
            return m_textureName;
        }
        else
        {
            return m_damageTextureNames[Mathf.Max(health, 0)];
        }
    }

    public override string GetTextureName()
    {
        return m_textureName;
    }

    /// <summary>
    /// Only this piece's m_doesNotMatch is checked, so a.Matches(b) can differ from b.Matches(a)
    /// when b is the one that does not match. Otherwise a matches-all flag on either side matches,
    /// and failing that only the same asset instance does.
    /// </summary>
    public bool Matches(PieceType other)
    {
        if(m_doesNotMatch)
        {
            return false;
        }

        if(m_matchesAll || other.m_matchesAll)
        {
            return true;
        }

        if(other == this)
        {
            return true;
        }

        return false;
    }

    public bool IsDontPlacePiece()
    {
        return m_dontPlace;
    }

    public bool IsUserMoveable()
    {
        return m_userMoveable;
    }

    public bool DoesDrop()
    {
        return m_doesDrop;
    }

    public int GetHealth()
    {
        return m_health;
    }

    public bool IsChameleon()
    {
        return m_chameleon;
    }

    public bool IsInvincible()
    {
        return m_invincible;
    }

    public bool IsSemiInvincible()
    {
        return m_semiInvincible;
    }

    public bool IsNotCopiedByChamelon()
    {
        return m_doNotCopyByChameleon;
    }

    /// <summary>
    /// The inverse of m_doesNotMatch, the same flag that makes Matches return false.
    /// </summary>
    public bool Matchable()
    {
        return m_doesNotMatch == false;
    }

    public bool DropsOffBoard()
    {
        return m_dropOffBoard;
    }

    public bool RisesOffBoard()
    {
        return m_riseOffBoard;
    }

    /// <summary>
    /// Returns the reference converted straight to the modification, unlike the getters that call
    /// Get().
    /// </summary>
    public BehaviourModification GetForcedModifyType()
    {
        return m_alwaysHaveModificationREF;
    }

    public PieceModification GetForcedSpecialType()
    {
        return m_alwaysSpecialREF.Get();
    }

    public bool BlocksFallThrough()
    {
        return m_blockFallthrough;
    }

    public PieceType GetPieceCreatedFromMatch()
    {
        return m_matchCreatesREF.Get();
    }
	
	public BoardEffects.EffectType GetPieceCreatedFX()
	{
	    return m_matchCreatesEffect;
	}

    public bool InstantlyDestroysItself()
    {
        return m_instantlyDestroysItself;
    }

    public string GetLandAudioEvent()
    {
        return m_landAudioEvent;
    }

    public string GetMoveAudioEvent()
    {
        return m_moveAudioEvent;
    }

    public string GetDestroyAudioEvent()
    {
        return m_destroyAudioEvent;
    }

    public string GetDamageAudioEvent()
    {
        return m_damageAudioEvent;
    }

    public string GetChangePieceAudioEvent()
    {
        return m_changePieceAudioEvent;
    }

    public BoardEffects.EffectType GetDamageEffect()
    {
        return m_damageEffect;
    }
}
