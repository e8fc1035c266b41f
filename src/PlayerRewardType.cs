/*
 * Reward kinds. StringEnumConverter writes member names to JSON, so renaming a member changes the
 * JSON while reordering does not.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

[JsonConverter(typeof(StringEnumConverter))]
public enum PlayerRewardType
{
	Nothing,
	Lives,
	PuzzlePiece,
	SoftCurrency,
	HardCurrency,
	PreGameBoost,
	SwapPieceInGameBoost,
	RemovePieceInGameBoost,
	PreGameRainbowPack,
	PreGameBoostTopUp,
	SwapPieceInGameBoostTopUp,
	RemovePieceInGameBoostTopUp,
	RefillLives,
	SetOfExtraMoves,
	SkipLevel
}
