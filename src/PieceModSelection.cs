/*
 * One weighted choice of piece modification, with an optional piece type, for biased random
 * selection. The bias amount is its weight, the object it returns is the modification reference,
 * and both getters return null when their reference is absent.
 */
using UnityEngine;

[Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
public class PieceModSelection : BiasedRandom.BiasedRandomItem
{
  [Newtonsoft.Json.JsonProperty]
  public int m_biasAmount;

  [Newtonsoft.Json.JsonProperty]
  public PieceModificationReference m_pieceModREF;

  [Newtonsoft.Json.JsonProperty]
  public PieceTypeReference m_pieceTypeREF;

  public int GetBiasAmount()
  {
    return m_biasAmount;
  }

  public object GetObject()
  {
    return m_pieceModREF;
  }

  public PieceType GetPieceType()
  {
    if (m_pieceTypeREF != null)
    {
      return m_pieceTypeREF.Get();
    }
    else
    {
      return null;
    }
  }

  public PieceModification GetPieceModification()
  {
    if (m_pieceModREF != null)
    {
      return m_pieceModREF.Get();
    }
    else
    {
      return null;
    }
  }
}
