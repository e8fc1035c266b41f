/*
 * Wraps seven asset types (GameObject prefabs, Harvestable, ComboHarvestable, PieceType,
 * SpaceType, BehaviourModification and PieceModification) in serializable subclasses of
 * AssetReferenceGeneric so they can be stored as fields. Each subclass passes its asset to the
 * base constructor. Each also adds two implicit conversions: one wraps an asset in a new reference
 * and one reads it back through GetAsset. Code can therefore assign and read these fields as if
 * they held the asset directly.
 */
using UnityEngine;

[System.Serializable]
public class PrefabReference : AssetReferenceGeneric< GameObject >
{
	/// <summary>
	/// Private but serialized, so Unity stores it with the owning object and shows it in the
	/// inspector; it starts false.
	/// </summary>
	[SerializeField] bool m_allowNullReferenceInitial = false;

	public PrefabReference( GameObject asset) : base( asset) {}

	/// <summary>
	/// Each implicit wrap builds a new reference object, so assigning the same asset twice gives
	/// two distinct references.
	/// </summary>
	public static implicit operator PrefabReference( GameObject asset) { return new PrefabReference( asset); }

	/// <summary>
	/// The reference must not be null here: calling GetAsset on a null reference throws
	/// NullReferenceException rather than yielding a null GameObject.
	/// </summary>
	public static implicit operator GameObject( PrefabReference reference ) { return reference.GetAsset(); }
}

[System.Serializable]
public class HarvestableReference : AssetReferenceGeneric< Harvestable >
{
	/// <summary>
	/// Same wrapping pattern as PrefabReference, without the extra serialized flag; the remaining
	/// classes repeat it for their own asset types.
	/// </summary>
	public HarvestableReference( Harvestable asset) : base( asset) {}

	public static implicit operator HarvestableReference( Harvestable asset) { return new HarvestableReference( asset); }

	public static implicit operator Harvestable( HarvestableReference reference ) { return reference.GetAsset(); }
}

[System.Serializable]
public class ComboHarvestableReference : AssetReferenceGeneric< ComboHarvestable >
{
	public ComboHarvestableReference( ComboHarvestable asset) : base( asset) {}

	public static implicit operator ComboHarvestableReference( ComboHarvestable asset) { return new ComboHarvestableReference( asset); }

	public static implicit operator ComboHarvestable( ComboHarvestableReference reference ) { return reference.GetAsset(); }
}

[System.Serializable]
public class PieceTypeReference : AssetReferenceGeneric< PieceType >
{
	public PieceTypeReference( PieceType asset) : base( asset) {}

	public static implicit operator PieceTypeReference( PieceType asset) { return new PieceTypeReference( asset); }

	public static implicit operator PieceType( PieceTypeReference reference ) { return reference.GetAsset(); }
}

[System.Serializable]
public class SpaceTypeReference : AssetReferenceGeneric< SpaceType >
{
	public SpaceTypeReference( SpaceType asset) : base( asset) {}

	public static implicit operator SpaceTypeReference( SpaceType asset) { return new SpaceTypeReference( asset); }

	public static implicit operator SpaceType( SpaceTypeReference reference ) { return reference.GetAsset(); }
}

[System.Serializable]
public class BehaviourModificationReference : AssetReferenceGeneric< BehaviourModification >
{
	public BehaviourModificationReference( BehaviourModification asset) : base( asset) {}

	public static implicit operator BehaviourModificationReference( BehaviourModification asset) { return new BehaviourModificationReference( asset); }

	public static implicit operator BehaviourModification( BehaviourModificationReference reference ) { return reference.GetAsset(); }
}

[System.Serializable]
public class PieceModificationReference : AssetReferenceGeneric< PieceModification >
{
	public PieceModificationReference( PieceModification asset) : base( asset) {}

	public static implicit operator PieceModificationReference( PieceModification asset) { return new PieceModificationReference( asset); }

	public static implicit operator PieceModification( PieceModificationReference reference ) { return reference.GetAsset(); }
}
