/*
 * Stores a tutorial as an asset: an identifier and an ordered array of steps. Each step names a
 * sequence action plus the settings that action may read, such as text keys, zoom target, swap
 * hint cells, highlight masks, wait time, reward or UI hook. The getters and setters pass the
 * array and the identifier in and out directly.
 */
using System;
using UnityEngine;
using Utilities.SingletonPattern;

public class BoardTutorial : ScriptableObject
{
    [Serializable]
    public class BoardSequenceAction
    {
        [SerializeField]    public SequenceAction   m_sequenceAction;
        [SerializeField]    public CharacterPortraitPositions   m_characterPortraitPosition;
        [SerializeField]    public CharacterLandscapePositions   m_characterLandscapePosition;
        [SerializeField]    public string[]         m_textKeys;
        [SerializeField]    public int              m_gridZoomX;
        [SerializeField]    public int              m_gridZoomY;
        [SerializeField]    public float            m_zoomAmount;
        
        /// <summary>
        /// Two x/y pairs, A and B, for the swap hint.
        /// </summary>
        [SerializeField]    public int              m_swapHintXA;
        [SerializeField]    public int              m_swapHintYA;
        [SerializeField]    public int              m_swapHintXB;
        [SerializeField]    public int              m_swapHintYB;
        [SerializeField]    public PrefabReference  m_movePromptHighlightMaskREF;
        [SerializeField]    public PrefabReference  m_secondMovePromptHighlightMaskREF;
        [SerializeField]    public float            m_waitTime;
        [SerializeField]    public bool             m_useContinueButton;

        [SerializeField]    public string           m_uiElementHookName;

        [SerializeField]    public PlayerReward     m_rewardToGive;

        [SerializeField]    public string           m_permanentToCheckFor;
    }

    /// <summary>
    /// Unity stores these values as integers, and the numbered comments mark positions. Inserting
    /// or reordering members changes what existing tutorial assets mean.
    /// </summary>
    public enum SequenceAction
    {
        ShowTutorialText,//0
        ZoomIn,
        PromptForMove,
        ReturnToNormalView,
        Wait,
        HideCharacter,
        PointAtHudElement,//6
        StopPointing,
        PointAtSpaceOnBoard,
        GiveReward,
        WaitForButtonPress,
        PromptUseRemovePieceBoost,
        PromptUseSwapsieBoost,
        PromptUseSpellbook,//13
        ShowStatusBar,
        HideStatusBar,
        BailIfNamedPermanentPurchased,
        ForceNextSpecialSpinnerResult,
    }
    
    [SerializeField]
    private BoardSequenceAction[] m_actionsInTutorial;
    [SerializeField]
    private string m_id;

    /// <summary>
    /// Returns the stored array itself, so editing its elements changes this asset's steps.
    /// </summary>
    public BoardSequenceAction[] GetSequenceActions()
    {
        return m_actionsInTutorial;
    }

    public void SetSequenceActions(BoardSequenceAction[] bsa)
    {
        m_actionsInTutorial = bsa;
    }

    public string GetId()
    {
        return m_id;
    }

    public void SetId(string id)
    {
        m_id = id;
    }
}
