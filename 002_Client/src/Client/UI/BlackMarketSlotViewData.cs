/*
 * Holds the data for one black-market slot on top of the artefact view data. From it, the class
 * derives the slot's display state, its prices and how many shards can still be bought. The
 * constructor stores the slot, the account type, the item-mall shard entry and the price
 * coefficient, then computes marketSlotState from the stock and the account type.
 */
using System;

using Client;
using Client.Core;
using Client.CoreLoop;
using Client.UI;

using Shared.CommonData;
using Shared.Meta;
using static Shared.Meta.ItemMall;
using Shared.Protocol.PlayerContext;

using UnityEngine;

namespace Client.UI
{
    public class BlackMarketSlotViewData: ArtefactViewData
    {
        /// <summary>
        /// A multiplier passed to ComputePrice for both the single-shard price and the buy-all
        /// price.
        /// </summary>
        private float _buyCoeff;

        public BlackMarketSlotViewData(int curentPlayerLevel
            , IArtefactShardItemData shardData
            , IArtefactData artefactData
            , IArtefact userArtefactData
            , IArtefactMarketSlot blackMarketSlot
            , AccountType accountType
            , ArtefactShard itemMallShardData
            , float buyCoeff
            ) : base(curentPlayerLevel, shardData, artefactData, userArtefactData)
        {
            this.blackMarketSlot = blackMarketSlot;
            this.accountType = accountType;

            this.itemMallShardData = itemMallShardData;
            _buyCoeff = buyCoeff;

            var isSoldOut = IsSoldOut();

            // Special slots are premium slots: a non-premium account always gets PremiumLocked
            // whatever the stock, while a premium account gets sold out or available by stock.
            // Non-special slots use the base pair of states.
            if(blackMarketSlot.IsSpecial)
            {
                if(accountType == AccountType.Premium)
                {
                    marketSlotState = isSoldOut ? BlackMarketSlotViewState.PremiumSoldOut : BlackMarketSlotViewState.PremiumAvalible;
                }
                else
                {
                    marketSlotState = BlackMarketSlotViewState.PremiumLocked;
                }
            }
            else
            {
                marketSlotState = isSoldOut ? BlackMarketSlotViewState.BaseSoldOut : BlackMarketSlotViewState.BaseAvalible;
            }
        }
        public IArtefactMarketSlot blackMarketSlot { get; private set; }
        public AccountType accountType { get; private set; }
        public ArtefactShard itemMallShardData { get; private set; }
        public BlackMarketSlotViewState marketSlotState { get; private set; }

        /// <summary>
        /// The price of one shard at the slot's current Count; null when there is no item-mall
        /// entry.
        /// </summary>
        public Currencies GetBuyOnePrice()
        {
            if(itemMallShardData != null)
            {
                return itemMallShardData.ComputePrice(blackMarketSlot.Count, _buyCoeff, 1);
            }

            return null;
        }

        /// <summary>
        /// The same price computation, but for the full purchasable quantity.
        /// </summary>
        public Currencies GetBuyAllPrice()
        {
            if(itemMallShardData != null)
            {
                return itemMallShardData.ComputePrice(blackMarketSlot.Count, _buyCoeff, GetMaxAvalibleToPurchaseCount());
            }

            return null;
        }

        /// <summary>
        /// The smaller of the slot's remaining stock and GetShardsCountForCurrentLimit. E.g.
        /// MaxCount 5 and Count 2 leave 3; with a limit value of 1 the result is 1. The result can
        /// be zero or negative, which IsSoldOut counts as sold out.
        /// </summary>
        public int GetMaxAvalibleToPurchaseCount()
        {
            var shardsToLevelNumber = GetShardsCountForCurrentLimit();

            var shardsToMaxNumber = blackMarketSlot.MaxCount - blackMarketSlot.Count;

            return Mathf.Min(shardsToMaxNumber, shardsToLevelNumber);
        }

        /// <summary>
        /// Two slots match only if they have the same artefact, the same display state and the same
        /// DescId, so a state change makes the slot count as different.
        /// </summary>
        public bool IsSameSlot(BlackMarketSlotViewData target)
        {
            if(IsSameArtefact(target) && marketSlotState == target.marketSlotState && blackMarketSlot.DescId == target.blackMarketSlot.DescId)
            {
                return true;
            }

            return false;
        }

        private bool IsSoldOut()
        {
            return GetMaxAvalibleToPurchaseCount() <= 0;
        }
    }
}
