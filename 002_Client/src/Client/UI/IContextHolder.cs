using Client.Core;
#if CONTEXT_HOLDER_SUBSYSTEMS
using Client.Core.ChatStorage;
using Client.PartyService;
using Client.PartyService.Plugin;
using Meta.MetaContext;
#endif
using Client.CoreLoop;
using Client.Social;
using FeaturesNotification;
using Meta.Client.Network;
using Protocol = Shared.Protocol;
using Services.Billing;
using Services.Statistic;
using Services.Support;
using Shared.CommonData;
using Shared.Meta;
using static Shared.Meta.ItemMall;
using Shared.Protocol;
using Shared.Protocol.Rewards;
using Tutorial;
using UnityEngine;
using ScreenType = Client.UI.ScreenType;

namespace Client.UI
{
    /// <summary>
    /// Shared access point that main menu screens use for providers, services and player state.
    /// </summary>
    public interface IContextHolder
    {
        SocialNetworks SocialNetworks { get; }

#if CONTEXT_HOLDER_SUBSYSTEMS
        // The description providers of the heroes, avatars, rewards queues, battle items, quests
        // and achievements, which no screen reads through the context; compiled only with
        // CONTEXT_HOLDER_SUBSYSTEMS.
        IHeroDescriptionProvider HeroInfoProvider { get; }
        IAvatarDescriptionProvider AvatarDescriptionProvider { get; }
        IRewardsQueueDescriptionsProvider RewardsQueueInfoProvider { get; }
        IBattleItemsDescriptionsProvider BattleItemsDescriptionsProvider { get; }
        IQuestsDescriptionProvider QuestsInfoProvider { get; }
        IAchievementsDescriptionsProvider Achievements { get; }
#endif

        IMissionsDescriptionProvider MissionsInfoProvider { get; }

        IInventoryDescriptionsProvider InventoryDescriptionsProvider { get; }

        ISparksDescriptionsProvider SparksDescriptionsProvider { get; }

        IStatisticProvider Statistics { get; }

        /// <summary>
        /// This has the same type as SparksDescriptionsProvider, so artefacts and sparks are read
        /// through one contract.
        /// </summary>
        ISparksDescriptionsProvider Artefacts { get; }

        // Функции взаимодействия с внешним миром
        IMainMenuControlFrame ControlFrame { get; }
        IFeatureAvailabilityNotifier FeatureNotifier { get; }

        // Meta сетевой протокол
        IMetaNetwork Network { get; }

        // Данные пользователя для главного меню, обновляются с сервера
        PlayerDataV2 PlayerDataV2 { get; }
        /// <summary>
        /// Exposed next to PlayerDataV2 as a separate contract, so screens may read from either of
        /// the two.
        /// </summary>
        IPlayerData PlayerData { get; }

        ITutorialManager Tutorial { get; }
        ISupportService Support { get; }
        IBillingManager Billing { get; }
        INewsManager News { get; }

#if CONTEXT_HOLDER_SUBSYSTEMS
        // Users, game search, party, chat, the meta context and leagues, which no screen reads
        // through the context (the chat screen gets the core loop's chat from the main menu);
        // compiled only with CONTEXT_HOLDER_SUBSYSTEMS.
        IUsersStorage UsersStorage { get; }

        IGameSearchSubstate GameSearch { get; }
        IPartySubstate Party { get; }

        IChatStorage ChatStorage { get; }

        /// <summary>
        /// Read-only bindings, so screens can observe changes but cannot assign new values.
        /// </summary>
        IReadOnlyBindType<IMetaContext> MetaContext { get; }
        IReadOnlyBindType<MetaGame.Leagues> Leagues { get; }

        IServerTimeProvider ServerTimeProvider { get; }
#endif
        /// <summary>
        /// A plain DateTime snapshot; code that has to follow time as it passes goes through
        /// ServerTimeProvider.
        /// </summary>
        System.DateTime ServerTime { get; }
        /// <summary>
        /// The flags default to Nothing, so callers can leave them out for an ordinary battle
        /// start.
        /// </summary>
        void SwitchToAsyncBattle(BattleType type, string missionID, AsyncBattleContextFlags flags = AsyncBattleContextFlags.Nothing);
        void GoToPartyLobby(JoinBattleState battleState);
        /// <summary>
        /// The callback is optional and defaults to null; the premium section and the chest effect
        /// are both off unless requested.
        /// </summary>
        void ShowRewardWindow(Protocol.Rewards.RewardsResponse reward, System.Action callback = null, bool showPremiumSection = false, bool shoudPlayChestFx = false);

        /// <summary>
        /// Passing force = true asks for a product refresh even when one might otherwise be
        /// skipped.
        /// </summary>
        void UpdateProducts(bool force = false);

        /// <summary>
        /// FromPage and fromKey record where the link was opened from.
        /// </summary>
        void ExecuteLinkOrURL(string url, FromPage fromPage, string fromKey);
    }
}
