/*
 * Asset for a special piece modification such as striped, glowing or opal. It holds the
 * modification's texture, its kind and the settings read when the modified piece is destroyed.
 */
using UnityEngine;

public class PieceModification : Harvestable 
{
    [System.Serializable]
    public class DestroySettings
    {
	    [SerializeField]
	    public DamagePatterns.DestroyStyle m_destroyStyle;
	
	    [SerializeField]
	    public int m_width;

	    [SerializeField]
	    public ScoringData.ScoreType m_scoreType;

	    [SerializeField]
	    public ScoringData.ScoreType m_scoreTypeBase;

	    [SerializeField]
	    public float m_delay;

        [SerializeField]
        public string m_destroyAudioEvent;

        [SerializeField]
        public string m_destroyPatternAudioEvent;

        [SerializeField]
        public string m_postPatternDestroyAudioEvent;
		
		[SerializeField]
		public BoardEffects.EffectType m_effectType;
    }

    public enum ModificationType
    {
        StripedHorizontal,
        StripedVertical,
        Glowing,
        Opal
    }

    [SerializeField]
    private string m_textureName;

    [SerializeField]
    private ModificationType m_modificationType;

    [SerializeField]
    private DestroySettings m_destroySettings;
    
    public DestroySettings GetDestroySettings()
    {
        return m_destroySettings;
    }

    public override string GetTextureName()
    {
        return m_textureName;
    }

    public ModificationType GetModificationType()
    {
        return m_modificationType;
    }
}
