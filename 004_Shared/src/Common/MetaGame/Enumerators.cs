/*
 * Byte-sized codes shared with the game server: MetaCommand picks a command group, each SubCommand
 * enum picks an action within one group, and Error reports the outcome. Every enum except
 * PlayerConversions reserves Undefined as 0. All but Error end with max, one past the last real
 * value, which serves for counts and range checks.
 */
namespace MetaGame
{
	public enum AdminSubCommand : byte
	{
		Undefined = 0,
		Ban,
		/// <summary>
		/// Here max is 2, since Ban is 1.
		/// </summary>
		max
	}

	public enum CheatSubCommand : byte
	{
		Undefined = 0,
		StrCommand,
		max
	}

	public enum CommonSubCommand : byte
	{
		Undefined = 0,
		OnlineStatistics,
		ServerTime,
		PlayerBaned,
		PushInfo,
		NewInboxMessage,
		GeoPing,
		StatisticId,
		ClientInfo,
		max
	}

	public enum Error : byte
	{
		/// <summary>
		/// Success takes 0 in place of Undefined, and later codes count up in declaration order.
		/// Inserting or reordering names therefore shifts every code after them, and client and
		/// server would then disagree.
		/// </summary>
		Success = 0,
		PlayerNotFound,
		BadRequest,
		AccessDenied,
		HeroBusy,
		PlayerBadState,
		AcceptTeamTimeout,
		PlayerAlreadyAcceptTeam,
		PlayerAlreadyWaitMakeTeam,
		PlayerInBattleMode,
		PlayerNotBattle,
		BreakWaitTeam,
		TeamOtherState,
		ConcurrentAccess,
		PlayerAlreadySelectHero,
		SelectHeroTimeout,
		PlayerAlreadySelectRunes,
		PlayerAlreadySelectSummonersPower,
		BattleNotFound,
		SessionLocked,
		LockExpired,
		LockNotFound,
		HeroNotFound,
		PlayerBaned,
		BattleCreateTimeout,
		FriendAlreadyPresent,
		FriendListFull,
		FriendInviteYourself,
		FriendInviteNotFound,
		FriendOtherStatus,
		FriendNotFound,
		FriendOffline,
		FriendGroupNotFound,
		FriendGroupLeaveFail,
		FriendGroupDissolveFail,
		FriendGroupRejectFail,
		FriendGroupInviteFail,
		FriendGroupDropFail,
		FriendGroupAlreadyInGroup,
		FriendGroupConfirmFail,
		FriendGroupFull,
		FriendGroupBadSize,
		RuneSetListFull,
		RuneSetNotFound,
		RunesNotValidated,
		AlreadyPurchased,
		NotEnoughResources,
		PriceNotFound,
		PurchaseBoxEmpty,
		PurchaseNotFound,
		PlayerNameBusy,
		PlayerNameIncorrect,
		PlayerAlreadyRename,
		InvalidBattleResults,
		QuestNotFound,
		SlotNotFound,
		BasketNotFound,
		AlreadyRegistered,
		SummonersPowerNotAvailable,
		SelectedHeroNotFound,
		IncorrectHero,
		PlayerLevelLess,
		PromoCodeActivationsEnded,
		PromoCodeInvalidTime,
		PromoCodeAlreadyActivated,
		PromoCodeInvalid,
		InvalidPlatform,
		HeroSkinNotFound,
		HeroSkinNotActive,
		HeroSkinNotExists,
		EquipItemNotFound,
		EquipItemUpgradePriceNotFound,
		EquipItemNotEnoughComponents,
		EquipItemMaxLevelAchived,
		PveMissionNotFound,
		/// <summary>
		/// The item is owned already and may not be bought again.
		/// </summary>
		OverPurchaseDenied,
		/// <summary>
		/// Undefined is pinned to 0xFF, the top byte value, so it stays fixed as codes are added;
		/// the last real code, OverPurchaseDenied, is 75.
		/// </summary>
		Undefined = 0xFF
	}

	public enum InventorySubCommand : byte
	{
		Undefined = 0,
		InventoryItemUtilize,
		max
	}

	public enum MetaCommand : byte
	{
		Undefined = 0,
		Battle,
		Player,
		Heroes,
		Runes,
		PlayerContext,
		Quests,
		Inventory,
		Common,
		Admin,
		Cheat,
		PromoCodes,
		Purchases,
		RewardQueue,
		Offer,
		Rewards,
		Artefacts,
		MetaProtocol,
		Auth,
		InGamePurchase,
		ArtefactMarket,
		/// <summary>
		/// The PVE campaign (MissionsCommand).
		/// </summary>
		PVE_MISSIONS,
		/// <summary>
		/// PVE_MISSIONS is 21, so max is 22.
		/// </summary>
		max,
		// The names the special-offer window sends its requests under: accepting an offer is
		// Offer (OfferSubCommand.Accept), the product list Purchases (GetAllProducts).
		ACCEPT_SPECIAL_OFFER = Offer,
		PLAYER_GET_VERY_ALL_PRODUCT = Purchases
	}

	/// <summary>
	/// Auth requests: the push service's id of this device for the player (ObjectValueString → ObjectValueBoolean).
	/// </summary>
	public enum AuthSubCommand : byte
	{
		Undefined = 0,
		SetPushNotificationPlayerId,
		max
	}

	public enum MissionsCommand : byte
	{
		Undefined = 0,
		/// <summary>
		/// Takes the reward of an act with three stars (PveActRewarRequest).
		/// </summary>
		CLAIM_ACT_REWARD,
		max
	}

	public enum PlayerContextSubCommand : byte
	{
		Undefined = 0,
		UpdateCommonData,
		UpdateHeroes,
		UpdateRuneSets,
		UpdateRunes,
		StartupData,
		HeroRunesData,
		UpdateQuests,
		UpdateSummonersPower,
		UpdatePveMissions,
		UpdateInventory,
		UpdateTutorialMissions,
		UpdateArtefacts,
		UpdateArtefactMarket,
		UpdatePveActs,
		max
	}


	public enum PlayerSubCommand : byte
	{
		Undefined = 0,
		Rename,
		OfferFriendship,
		ConfirmFriendship,
		RejectFriendship,
		BreakFriendships,
		GetFriendListPart,
		GetFriendStatistic,
		FindPlayerByName,
		FriendGroupCreate,
		FriendGroupDissolve,
		FriendGroupInvite,
		FriendGroupDrop,
		FriendGroupLeave,
		FriendGroupInfo,
		FriendGroupConfirmInvite,
		FriendGroupRejectInvite,
		GetPlayerInfo,
		GetOnlineStatus,
		SetFacebookAccount,
		ChangeHeroSkin,
		/// <summary>
		/// The device's language, country, time zone offset and platform (PlayerExtraData).
		/// </summary>
		SetExtraData,
		/// <summary>
		/// The account a social account is bound to, to choose between it and the local one
		/// (ObjectValueString of the auth server's merge text → PlayerDataForMerge).
		/// </summary>
		GetPlayerDataForMerge,
		/// <summary>
		/// GetPlayerDataForMerge is 22, making max 23.
		/// </summary>
		max
	}

}
