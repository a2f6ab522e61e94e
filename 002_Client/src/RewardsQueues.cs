/*
 * Caches reward queue states by description id and answers availability, price and claim questions
 * for the monthly queue and the default queue. Init merges protocol queues and takes the monthly
 * queue id from the same data. GetDefaultQueue falls back to the newbie queue when the default
 * queue is missing or looks untouched, and may rewrite the cached default entry so it mirrors the
 * newbie queue's waiting time.
 */
using System.Collections.Generic;

using Client;
using Shared;
using Shared.Meta;
using Shared.CommonData;
using Shared.Protocol.PlayerContext;


public class RewardsQueueData
{
    public short DescriptionId;
    public int LastItemIndex;
    public int ActiveItemIndex;
    public int AvailableTime;
    public Currencies[] Costs;

    public RewardsQueueData(RewardQueue data)
    {
        ProcessNewData(data);
    }

    public void Update(RewardQueue data)
    {
        ProcessNewData(data);
    }

    /// <summary>
    /// Any negative ActiveItemIndex makes the queue unavailable, and so also unclaimable and
    /// unbuyable.
    /// </summary>
    public bool IsAvailable()
    {
        return (ActiveItemIndex >= 0);
    }
    
    /// <summary>
    /// Claimable once the current Unix time reaches AvailableTime; for example, now 1000 with
    /// AvailableTime 1000 is claimable.
    /// </summary>
    public bool IsClaimAvalible()
    {
        return IsAvailable() && UnixTime.UnixTimeNow() >= AvailableTime;
    }

    public bool IsCanBuy()
    {
        return (IsAvailable() && Costs != null && Costs.Length > 0);
    }

    /// <summary>
    /// With no costs an empty Currencies is returned, never null.
    /// </summary>
    public Shared.Meta.ICurrencies GetFirtsPrice()
    {
        if (Costs == null || Costs.Length == 0)
        {
            return new Currencies();
        }
        return Costs[0];
    }

    /// <summary>
    /// Accumulates every cost, keeping the value returned by each Add call.
    /// </summary>
    public Shared.Meta.ICurrencies GetOverallPrice()
    {
        if (Costs == null || Costs.Length == 0)
        {
            return new Currencies();
        }
        Shared.Meta.ICurrencies price = new Currencies();
        for (int i = 0, count = Costs.Length; i < count; i++)
        {
            price = price.Add(Costs[i]);
        }
        return price;
    }

    /// <summary>
    /// Counts the cost entries; null costs give 0.
    /// </summary>
    public int GetAvalibleDaysToBuy()
    {
        return ((Costs != null) ? Costs.Length : 0);
    }

    private void ProcessNewData(RewardQueue data)
    {
        DescriptionId = data.DescriptionId;
        LastItemIndex = data.LastItemIndex;
        ActiveItemIndex = data.ActiveItemIndex;
        AvailableTime = data.AvailableTime;
        Costs = data.costs;
    }
}

public class RewardsQueues
{
    private readonly Dictionary<short, RewardsQueueData> _queues = new Dictionary<short, RewardsQueueData>();

    public short MonthlyQueueDescId { get; private set; }

    /// <summary>
    /// Null Items returns before MonthlyQueueDescId is read, so the previous monthly id stays.
    /// </summary>
    public void Init(RewardQueues data)
    {
        if (data.Items == null)
            return;

        MonthlyQueueDescId = data.MonthlyQueueDescId;

        for (int i = 0; i < data.Items.Length; i++)
        {
            var item = data.Items[i];

            RewardsQueueData qEntry;
            if (!_queues.TryGetValue(item.DescriptionId, out qEntry))
            {
                qEntry = new RewardsQueueData(item);
                _queues.Add(item.DescriptionId, qEntry);
            }
            else
            {
                qEntry.Update(item);
            }
        }
    }

    /// <summary>
    /// Null when no cached queue has the monthly id.
    /// </summary>
    public RewardsQueueData GetMonthlyQueue()
    {
        RewardsQueueData monthlyRewards;
        _queues.TryGetValue(MonthlyQueueDescId, out monthlyRewards);

        return monthlyRewards;
    }

    public RewardsQueueData GetDefaultQueue()
    {
        RewardsQueueData defRewards, newBieRewards;
        _queues.TryGetValue(Constants.DEFAULT_REWARD_QUEUE_ID, out defRewards);
        // The default queue counts as untouched when its active index is 0 and its available time
        // is more than ten years before now.
        if (defRewards == null || (defRewards.ActiveItemIndex == 0 && defRewards.AvailableTime < UnixTime.DateTimeToUnixTime(System.DateTime.UtcNow.AddYears(-10))))
        {
            _queues.TryGetValue(Constants.DEFAULT_NEWBIE_REWARD_QUEUE_ID, out newBieRewards);
            if (newBieRewards != null)
            {
                // An available newbie queue is returned in place of the default one.
                if(newBieRewards.IsAvailable())
                {
                    return newBieRewards;
                }
                else
                {
                    // Otherwise, while the newbie queue is still waiting, the cached default entry
                    // is set to wait until the same time with no costs. Its claim check then fails
                    // until that time, and the change stays until the next Init updates the entry.
                    if (defRewards != null && Shared.UnixTime.UnixTimeNow() < newBieRewards.AvailableTime)
                    {
                        defRewards.AvailableTime = newBieRewards.AvailableTime;
                        defRewards.Costs = new Currencies[0];
                        defRewards.LastItemIndex = -1;
                        defRewards.ActiveItemIndex = 0;
                    }
                }  
            }
        }
        return defRewards;
    }

    /// <summary>
    /// Goes through GetDefaultQueue, so it may apply that method's fallback and rewrite the default
    /// entry.
    /// </summary>
    public bool HaveUnclaimedDefaultRewards()
    {
        RewardsQueueData defaultRewards = GetDefaultQueue();
        
        return ((defaultRewards != null) && defaultRewards.IsClaimAvalible());
    }

    public bool HaveUnclaimedMonthlyRewards()
    {
        RewardsQueueData monthlyRewards = GetMonthlyQueue();

        return ((monthlyRewards != null) && monthlyRewards.IsClaimAvalible());
    }
}
