/*
 * Holds per-colour combo unlock levels and a list of purple piece modification choices, read
 * through Json.NET. Opt-in serialization means only fields marked JsonProperty are read or
 * written. The two methods turn these levels into the earliest unlock across all colours and the
 * unlock level for one piece type.
 */
using UnityEngine;
using System.Collections.Generic;

[Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
public class ComboConfigModel
{
  [Newtonsoft.Json.JsonProperty]
  public int UnlockLevelRedCombo;

  [Newtonsoft.Json.JsonProperty]
  public int UnlockLevelYellowCombo;

  [Newtonsoft.Json.JsonProperty]
  public int UnlockLevelBlueCombo;

  [Newtonsoft.Json.JsonProperty]
  public int UnlockLevelPurpleCombo;

  [Newtonsoft.Json.JsonProperty]
  public int UnlockLevelOrangeCombo;

  [Newtonsoft.Json.JsonProperty]
  public int UnlockLevelGreenCombo;

  [Newtonsoft.Json.JsonProperty]
  public List<PieceModSelection> PurplePieceMods;


  /// <summary>
  /// Minimum over the six colour levels; the white piece's fixed level of 0 is not part of it.
  /// </summary>
  public int GetLowestComboUnlockLevel()
  {
    int unlockLevel = UnlockLevelRedCombo;
    unlockLevel = Mathf.Min(unlockLevel, UnlockLevelYellowCombo);
    unlockLevel = Mathf.Min(unlockLevel, UnlockLevelBlueCombo);
    unlockLevel = Mathf.Min(unlockLevel, UnlockLevelPurpleCombo);
    unlockLevel = Mathf.Min(unlockLevel, UnlockLevelOrangeCombo);
    unlockLevel = Mathf.Min(unlockLevel, UnlockLevelGreenCombo);
    return unlockLevel;
  }

  /// <summary>
  /// Switches on the piece type's asset name, so pieceType must be non-null. White pieces return 0;
  /// unknown names set isValidCombo to false and return -1.
  /// </summary>
  public int GetComboUnlockLevelForPieceType(PieceType pieceType, out bool isValidCombo)
  {
    int unlockLevel = int.MaxValue;
    isValidCombo = true;
    switch(pieceType.name)
    {
      case "BluePiece":
        unlockLevel = UnlockLevelBlueCombo;
        break;
      case "GreenPiece":
        unlockLevel = UnlockLevelGreenCombo;
        break;
      case "RedPiece":
        unlockLevel = UnlockLevelRedCombo;
        break;
      case "YellowPiece":
        unlockLevel = UnlockLevelYellowCombo;
        break;
      case "OrangePiece":
        unlockLevel = UnlockLevelOrangeCombo;
        break;
      case "PurplePiece":
        unlockLevel = UnlockLevelPurpleCombo;
        break;
      case "WhitePiece":
        unlockLevel = 0;
        break;
      default:
        isValidCombo = false;
        unlockLevel = -1;
        break;
    }
    return unlockLevel;
  }
}
