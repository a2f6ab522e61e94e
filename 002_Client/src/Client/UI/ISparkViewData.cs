/*
 * Display data for one spark: prices, artwork, rarity, level, shard progress, passive abilities
 * and the state of its collection slot. UpdateStateAndUserData refreshes it from the player's
 * level, powder amount and spark record. IsSameSpark compares it with another entry, and
 * SetupLevelLabel writes into a given label and returns a bool.
 */
using Client.CoreLoop;
using Shared.CommonData;
using Shared.Meta;
using TMPro;

namespace Client.UI
{
    public interface ISparkViewData
    {
        Currencies UpgradeCurrencies { get; }
        Currencies UnlockCurrencies { get; }
        int PowderPrice { get; }
        
        string SparkNameTag { get; }
        string SparkIcon { get; }
        string SparkBackImage { get; }

        short SparkId { get; }

        SparkRarity Rarity { get; }

        SparkCollectionSlotViewState CurrentState { get; }

        int MinAccountLevel { get; }
        int SparkLevel { get; }

        bool Unlocked { get; }

        int CurrentShardsCount { get; }
        int MaxShardsCountForUpgrade { get; }

        string AbilityLocalizationKeyDesc { get; }
        SparkPassiveAbilityViewData[] PassiveAbilitiesData { get; }

        int GetNextGradeLevel();
        /// <summary>
        /// Takes player-side inputs, level, powder and the user's spark, rather than description
        /// data.
        /// </summary>
        void UpdateStateAndUserData(int currentPlayerLevel, int playerPowderAmount, ISpark userSparkData);

        bool IsSameSpark(ISparkViewData other);

        bool SetupLevelLabel(TextMeshProUGUI label);
    }
}
