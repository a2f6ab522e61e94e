/*
 * Converts the editor quest model into server-side lookup objects that implement the shared Quests
 * interfaces. ConvertFrom maps quests first, then builds baskets whose entries point at those same
 * Quest instances, then slots. Baskets therefore depend on quests being built before them. Each
 * class keeps public lowercase fields, set during conversion, and exposes them through read-only
 * interface properties. Descriptions then finds baskets, slots and quests by id.
 */
using System;
using System.Linq;
using Shared.CommonData;

namespace Shared.Meta
{
  using TimeSpan = System.TimeSpan;

  public partial class Quests
  {
    public static class Server
    {
      public static Quests.Server.Descriptions ConvertFrom(Common.Descriptions editorDescriptions)
      {
        // Null in gives null out, so a missing increment or reset condition stays null. The hero
        // id array is assigned by reference, so it is the same array instance as in the editor
        // object.
        var mapCondition = new Func<Common.CounterCondition, QuestCounterCondition>(condition =>
        {
          if (condition == null)
            return null;

          return new QuestCounterCondition()
          {
            heroDescriptionIds = condition.HeroDescriptionIds,
            battleType = condition.BattleType,
            battleResult = condition.BattleResult,
          };
        });

        // Null in gives null out. Time and date are mapped independently, so a duration with only
        // a date window keeps time as null.
        var mapDuration = new Func<Common.Duration, Duration>(duration =>
        {
			if (duration == null)
				return null;

			return new Duration()
				{
					time = duration.time == null ? null : new DurationTime { from = duration.time.from, to = duration.time.to },
					date = duration.date == null ? null : new DurationDate {from = duration.date.from, to = duration.date.to},
				};
        });

        // The reward object is carried over by reference. Conditions are mapped in order, so each
        // keeps the editor's index.
        var serverQuests = editorDescriptions.Quests.Select(q => new Quest()
        {
		  id = q.Id,
          reward = q.Reward,
          conditions = q.Conditions.Select(c =>
          {
            return new QuestCondition()
            {
              iterations = c.Iterations,
              incrementCondition = mapCondition.Invoke(c.CounterIncrementCondition),
              resetCondition = mapCondition.Invoke(c.CounterResetCondition),
            };
          }).ToArray(),
          activity = mapDuration.Invoke(q.Activity),
        }).ToArray();

        var basket = editorDescriptions.Baskets.Select(b => new Basket()
        {
          id = b.Id,
          quests = b.Quests.Select(bq => new BasketQuest()
          {
            quest = serverQuests.First(sq => sq.id == bq.QuestId),
            countInBasket = bq.CountInBasket,
          }).ToArray(),
        }).ToArray();

        // Only the id, flags, basket id, cooldown and visibility are carried into server slots.
        // The cooldown type is stored as its byte value and cast back by SlotCooldown.Type.
        var slots = editorDescriptions.Slots.Select(s => new Slot()
        {
          id = s.Id,
          enabled = s.IsEnabled,
          daily = s.IsDaily,
          basketId = s.AttachedBasketId,
          cooldown = s.Cooldown == null ? null : new SlotCooldown()
          {
            type = (byte)s.Cooldown.Type,
            value = s.Cooldown.Value,
          },
          visibility = s.Visibility == null ? null : new SlotVisibility()
          {
            duration = mapDuration.Invoke(s.Visibility.Duration),
            heroDescriptionIds = s.Visibility.HeroDescriptionIds,
          },
        }).ToArray();

        return new Quests.Server.Descriptions()
        {
          quests = serverQuests,
          baskets = basket,
          slots = slots,
        };
      }

      public class DurationTime : Quests.IDurationTime
      {
        public TimeSpan from;
        public TimeSpan to;

        public TimeSpan From { get { return from; } }
        public TimeSpan To { get { return to; } }
      }

      public class DurationDate : Quests.IDurationDate
      {
        public DateTime from;
        public DateTime to;

        public DateTime From { get { return from; } }
        public DateTime To { get { return to; } }
      }

      /// <summary>
      /// Time and Date return the fields as they are, so each is null whenever the editor duration
      /// lacked that part.
      /// </summary>
      public class Duration : Quests.IDuration
      {
        public DurationTime time;
        public DurationDate date;

        public Quests.IDurationTime Time { get { return time; } }
        public Quests.IDurationDate Date { get { return date; } }
      }

      public class QuestCounterCondition : Quests.IQuestCounterCondition
      {
        public BattleType battleType;
        public Quests.BattleResult battleResult;
        public short[] heroDescriptionIds;

        public BattleType BattleType { get { return battleType; } }
        public Quests.BattleResult BattleResult { get { return battleResult; } }
        public short[] HeroDescriptionIds { get { return heroDescriptionIds; } }
      }

      public class QuestCondition : Quests.IQuestCondition
      {
        public byte iterations;
        public QuestCounterCondition incrementCondition;
        public QuestCounterCondition resetCondition;

        public byte Iterations { get { return iterations; } }
        public Quests.IQuestCounterCondition IncrementCondition { get { return incrementCondition; } }
        public Quests.IQuestCounterCondition ResetCondition { get { return resetCondition; } }
      }

      public class Quest : Quests.IQuest
      {
        public int id;
        public QuestCondition[] conditions;
        public Rewards.Reward reward;
        public Duration activity;

        public int Id { get { return id; } }
        public Quests.IQuestCondition[] Conditions { get { return conditions; } }
        public Rewards.Reward Reward { get { return reward; } }
        public Quests.IDuration Activity { get { return activity; } }
      }

      /// <summary>
      /// quest is the shared Quest instance from the quest array, so a change to it shows through
      /// every basket that lists it.
      /// </summary>
      public class BasketQuest : Quests.IBasketQuest
      {
        public Quest quest;
        public int countInBasket;

        public Quests.IQuest Quest { get { return quest; } }
        public int CountInBasket { get { return countInBasket; } }
      }

      public class Basket : Quests.IBasket
      {
        public int id;
        public BasketQuest[] quests;

        public int Id { get { return id; } }
        public Quests.IBasketQuest[] Quests { get { return quests; } }
      }

      /// <summary>
      /// type holds the SlotCooldownType's byte value, which from the enum order is 0 for Period
      /// and 1 for Time.
      /// </summary>
      public class SlotCooldown : Quests.ISlotCooldown
      {
        public byte type;
        public TimeSpan value;

        public Common.SlotCooldownType Type { get { return (Common.SlotCooldownType)type; } }
        public TimeSpan Value { get { return value; } }
      }

      public class SlotVisibility : Quests.ISlotVisibility
      {
        public Duration duration;
        public short[] heroDescriptionIds;

        public Quests.IDuration Duration { get { return duration; } }
        public short[] HeroDescriptionIds { get { return heroDescriptionIds; } }
      }

      public class Slot : Quests.ISlot
      {
        public int id;
        public int basketId;
        public bool enabled;
        public bool daily;

        public SlotCooldown cooldown;
        public SlotVisibility visibility;

        public int Id { get { return id; } }
        public int AttachedBasketId { get { return basketId; } }
        public bool IsEnabled { get { return enabled; } }
        public bool IsDaily { get { return daily; } }
        public Quests.ISlotVisibility Visibility { get { return visibility; } }
        public Quests.ISlotCooldown Cooldown { get { return cooldown; } }
      }

      /// <summary>
      /// Each Find method returns the first entry with a matching id, or null when there is none. A
      /// slot's AttachedBasketId can be passed to FindBasketById.
      /// </summary>
      public class Descriptions : Quests.IDescriptions
      {
        public Quest[] quests;
        public Basket[] baskets;
        public Slot[] slots;

        public Quests.ISlot[] Slots { get { return slots; } }

        public Quests.IBasket FindBasketById(int basketId)
        {
          var basket = baskets.FirstOrDefault(b => b.id == basketId);
          return basket;
        }

        public Quests.ISlot FindSlotById(int slotId)
        {
          var slot = slots.FirstOrDefault(s => s.id == slotId);
          return slot;
        }

        public Quests.IQuest FindQuestById(int questId)
        {
          var quest = quests.FirstOrDefault(q => q.id == questId);
          return quest;
        }
      }
    }
  }
}
