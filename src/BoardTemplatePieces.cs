/*
 * Lists every space type, piece type, behaviour and piece modification, special combination and
 * combo available to boards, as serialized arrays on one asset.
 */
using UnityEngine;

public class BoardTemplatePieces : ScriptableObject
{
    [SerializeField] public SpaceType[] m_availableSpaceTypes;
    [SerializeField] public PieceType[] m_availableActivePieces;
    [SerializeField] public BehaviourModification[] m_availableBehaviourModifications;
    [SerializeField] public PieceModification[] m_specialModifications;
    [SerializeField] public SpecialCombination[] m_combinations;
    [SerializeField] public ComboHarvestable[] m_combos;
}
