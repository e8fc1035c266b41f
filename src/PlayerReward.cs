/*
 * A reward pairs a type with an integer whose meaning depends on that type, and it is stored by
 * both Unity and Json.NET serialization. Because the class opts in, Json.NET writes only the two
 * fields marked JsonProperty.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections;

[System.Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class PlayerReward
{
    [SerializeField]
    [JsonProperty]
    public PlayerRewardType m_rewardType;

    // NOTE: This will be one of many different things:
    // * It may be an amount of soft currency
    // * It may be an amount of hard currency
    // * It may be a number of lives to add
    // * It may be an amount of in game power-up A to add
    // * It may be an amount of in game power-up B to add
    // * It may be an amount of in game power-up C to add, but it is not awarded via PlayerReward.
    //      In the case of PlayerRewardType.PreGameBoost, this value represents a PlayerPreGameBoostManager.PreGameBoost enum value.
    [SerializeField]
    [JsonProperty]
    public int m_rewardValue;

    /// <summary>
    /// Both fields are written together, so the type and the value always describe the same reward.
    /// </summary>
    public void Set(PlayerRewardType rewardType, int value)
    {
        m_rewardType = rewardType;
        m_rewardValue = value;
    }

    /// <summary>
    /// Runs as a coroutine. The three pre-game boost types are refused with an error log.
    /// </summary>
    public IEnumerator AwardReward()
    {
        switch (m_rewardType)
        {
            case PlayerRewardType.Nothing:
                break;
            case PlayerRewardType.Lives:
                Utilities.SingletonPattern.SingletonManager.Get<Currencies.CurrencyManager>().AddEnergy(m_rewardValue);
                break;
            case PlayerRewardType.PuzzlePiece:
                break;
            case PlayerRewardType.SoftCurrency:
                Utilities.SingletonPattern.SingletonManager.Get<Currencies.CurrencyManager>().AddMagic(m_rewardValue);
                break;
            case PlayerRewardType.HardCurrency:
                Utilities.SingletonPattern.SingletonManager.Get<Currencies.CurrencyManager>().AddPremiumCurrency(m_rewardValue);
                break;

            case PlayerRewardType.PreGameBoost:
            case PlayerRewardType.PreGameRainbowPack:
            case PlayerRewardType.PreGameBoostTopUp:

                Debug.LogError("[PlayerReward] Boosts cannot be awarded in this way anymore.");
                break;

            case PlayerRewardType.SwapPieceInGameBoost:
            case PlayerRewardType.SwapPieceInGameBoostTopUp:
                break;

            case PlayerRewardType.RemovePieceInGameBoost:
            case PlayerRewardType.RemovePieceInGameBoostTopUp:
                break;

            case PlayerRewardType.RefillLives:
                Utilities.SingletonPattern.SingletonManager.Get<Currencies.CurrencyManager>().RefillEnergy();
                break;
            case PlayerRewardType.SetOfExtraMoves:
                break;
            default:
                yield return null;
                break;
        }
    }

    /// <summary>
    /// Returns the raw value without checking the type, so callers must know which meaning applies.
    /// </summary>
    public int GetRewardValue()
    {
        return m_rewardValue;
    }

    public override string ToString()
    {
        // Gives a one-line form for logs, e.g. [PlayerReward- RewardType: Lives RewardValue: 3].
        return string.Format("[PlayerReward- RewardType: {0} RewardValue: {1}]", m_rewardType, m_rewardValue);
    }
}
