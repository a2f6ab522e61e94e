/*
 * View states for artefact collection slots and black market slots, numbered in steps of ten from
 * zero.
 */
using IO.Swagger.Model;
using Meta.Client.Network;
using Services.Statistic;
using Shared.Battle;
using Shared.Battle.Artefacts;
using Shared.CommonData;
using UISystem;
using UnityEngine;

namespace Client.UI
{
	public enum ArtefactCollectionSlotViewState
	{
		Locked = 0,
		InProgress = 10,
		CanUpgrade = 20,
		MaxLevel = 30,
		Empty = 40
	}

	public enum BlackMarketSlotViewState
	{
		BaseAvalible = 0,
		BaseSoldOut = 10,
		PremiumLocked = 20,
		PremiumAvalible = 30,
		PremiumSoldOut = 40
	}
}
