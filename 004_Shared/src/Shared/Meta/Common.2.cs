/*
 * Defines the editor-side quest model and reads it from a hierarchical storage document, given
 * either as a file or as an XDocument. XmlQuestsReader.Read loads the storage tree, then reads the
 * Quests, Baskets and Slots folders in that order. Each quest is a subfolder holding its id, icon,
 * description, conditions, reward and optional activity window. Shared helpers parse battle
 * counters and time or date windows. The parsed objects cannot be changed after construction and
 * are later converted into client display data or server lookup tables. The interfaces at the end
 * are the read-only view those server tables expose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Shared.CommonData;

namespace Shared.Meta
{
  using TimeSpan = System.TimeSpan;

  public partial class Quests
  {
    public const string QUESTS_DATA_SERVER_PATH = "Assets/LogicResources/Runtime/Data/Quests";

    /// <summary>
    /// Any is also the value an omitted BattleResult ends up as, because the reader's fallback
    /// string "Any" parses to this member.
    /// </summary>
    public enum BattleResult : byte { Any, Win, Defeat, None }

    public class Common
    {
      public interface IQuestsReader
      {
        Quests.Common.Descriptions Read();
      }

      /// <summary>
      /// Time marks a cooldown given by the Time item and Period one given by the Period item. The
      /// server stores this value as a byte and casts it back.
      /// </summary>
      public enum SlotCooldownType : byte { Period, Time }

      /// <summary>
      /// time holds a From/To pair of TimeSpans and date a From/To pair of DateTimes. Each part is
      /// null when its folder is absent, and the two are set independently.
      /// </summary>
      public class Duration
      {
        public class Time
        {
          public TimeSpan from;
          public TimeSpan to;
        }

        public class Date
        {
          public DateTime from;
          public DateTime to;
        }

        public Time time;
        public Date date;
      }

      /// <summary>
      /// BattleType may be a combination of flags when the data said Any. HeroDescriptionIds is an
      /// empty array, not null, when no ids are listed.
      /// </summary>
      public class CounterCondition
      {
        public BattleType BattleType { get; private set; }
        public Quests.BattleResult BattleResult { get; private set; }
        public short[] HeroDescriptionIds { get; private set; }

        public CounterCondition(BattleType battleType, Quests.BattleResult battleResult, short[] heroDescriptionIds)
        {
          BattleType = battleType;
          BattleResult = battleResult;
          HeroDescriptionIds = heroDescriptionIds;
        }
      }

      /// <summary>
      /// Description holds the condition folder's name. Iterations is a byte, so the counter target
      /// lies between 0 and 255. Either counter condition is null when its folder is absent.
      /// </summary>
      public class Condition
      {
        public string Description { get; private set; }
        public byte Iterations { get; private set; }
        public CounterCondition CounterIncrementCondition { get; private set; }
        public CounterCondition CounterResetCondition { get; private set; }

        public Condition(string description, byte iterations, CounterCondition counterIncrementCondition, CounterCondition counterResetCondition)
        {
          Description = description;
          Iterations = iterations;
          CounterIncrementCondition = counterIncrementCondition;
          CounterResetCondition = counterResetCondition;
        }
      }

      /// <summary>
      /// Name is the quest folder's name, not a stored item. Activity is null when the quest has no
      /// Activity folder.
      /// </summary>
      public class Quest
      {
        public int Id { get; private set; }
        public string Icon { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public Condition[] Conditions { get; private set; }
        public Rewards.Reward Reward { get; private set; }
        public Duration Activity { get; private set; }

        public Quest(int id, string icon, string name, string description, Condition[] conditions, Rewards.Reward reward, Duration activity)
        {
          Id = id;
          Icon = icon;
          Name = name;
          Description = description;
          Conditions = conditions;
          Reward = reward;
          Activity = activity;
        }
      }

      /// <summary>
      /// Quests holds quest ids with a count for each. The ids are resolved to quest objects only
      /// when the server tables are built.
      /// </summary>
      public class Basket
      {
        public int Id { get; private set; }
        public BasketQuest[] Quests { get; private set; }

        public Basket(int id, BasketQuest[] quests)
        {
          Id = id;
          this.Quests = quests;
        }
      }

      public class SlotCooldownTime
      {
        public Common.SlotCooldownType Type { get; private set; }
        public TimeSpan Value { get; private set; }

        public SlotCooldownTime(Common.SlotCooldownType type, TimeSpan value)
        {
          Type = type;
          Value = value;
        }
      }

      /// <summary>
      /// The reader builds this only when a Visibility folder exists, so Duration is never null
      /// here, though both of its parts may be.
      /// </summary>
      public class SlotVisibilityCondition
      {
        public Common.Duration Duration { get; private set; }
        public short[] HeroDescriptionIds { get; private set; }

        public SlotVisibilityCondition(Common.Duration duration, short[] heroDescriptionIds)
        {
          this.Duration = duration;
          HeroDescriptionIds = heroDescriptionIds;
        }
      }

      /// <summary>
      /// AttachedBasketId refers to a Basket.Id. Cooldown and Visibility are null when their
      /// folders are absent.
      /// </summary>
      public class Slot
      {
        public int Id { get; private set; }
        public bool IsEnabled { get; private set; }
        public bool IsDaily { get; private set; }
        public int AttachedBasketId { get; private set; }
        public int Priority { get; private set; }
        public SlotCooldownTime Cooldown { get; private set; }
        public SlotVisibilityCondition Visibility { get; private set; }

        public Slot(int id, bool enabled, bool daily, int basketId, int priority, SlotCooldownTime cooldown, SlotVisibilityCondition visibility)
        {
          Id = id;
          IsEnabled = enabled;
          IsDaily = daily;
          AttachedBasketId = basketId;
          Priority = priority;
          Cooldown = cooldown;
          Visibility = visibility;
        }
      }

      public class Descriptions
      {
        public Quest[] Quests { get; private set; }
        public Basket[] Baskets { get; private set; }
        public Slot[] Slots { get; private set; }

        public Descriptions(Quest[] quests, Basket[] baskets, Slot[] slots)
        {
          this.Quests = quests;
          Baskets = baskets;
          Slots = slots;
        }
      }

      /// <summary>
      /// Being a struct, a BasketQuest is copied on every assignment.
      /// </summary>
      public struct BasketQuest
      {
        public int QuestId;
        public int CountInBasket;
      }

      /// <summary>
      /// An instance is built from either a file name or a ready XDocument. Only the one given is
      /// set, and Read checks the XDocument first.
      /// </summary>
      public class XmlQuestsReader : IQuestsReader
      {
        public const string QUESTS_FILE_NAME = "QuestsFullData.xml";

        public const string FOLDER_QUESTS = "Quests";
        public const string FOLDER_BASKETS = "Baskets";
        public const string FOLDER_SLOTS = "Slots";

        public const string QUEST_ITEM_ID = "Id";
        public const string QUEST_ITEM_DESCRIPTION = "Description";
        public const string QUEST_ITEM_ICON = "Icon";
        public const string QUEST_FOLDER_CONDITIONS = "Conditions";

        public const string QUEST_CONDITION_ITEM_ITERATIONS = "CounterMax";
        public const string QUEST_CONDITION_FOLDER_INCREMENT = "CounterIncrementCondition";
        public const string QUEST_CONDITION_FOLDER_RESET = "CounterResetCondition";
        public const string QUEST_CONDITION_COUNTER_ITEM_BATTLE_TYPE = "BattleType";
        public const string QUEST_CONDITION_COUNTER_ITEM_BATTLE_RESULT = "BattleResult";
        public const string QUEST_CONDITION_COUNTER_ITEM_HERO_DESCRIPTION_ID = "HeroDescriptionId";

        public const string QUEST_FOLDER_REWARD = "Reward";
        public const string QUEST_FOLDER_REWARD_RESOURCES = "Resources";
        public const string QUEST_REWARD_GEMS = "Gems";
        public const string QUEST_REWARD_COINS = "Coins";
        public const string QUEST_REWARD_UNCOM = "Uncom";
        public const string QUEST_REWARD_RARE = "Rare";
        public const string QUEST_FOLDER_REWARD_HERO_EXPERIENCE = "HeroExperience";
        public const string QUEST_REWARD_HERO_ID = "HeroDescriptionId";
        public const string QUEST_REWARD_EXPERIENCE = "Experience";

        public const string QUEST_FOLDER_ACTIVITY = "Activity";

        public const string BASKET_ITEM_ID = "Id";
        public const string BASKET_FOLDER_QUEST_IDS = "QuestIds";
        public const string BASKET_ITEM_QUEST_ID = "QuestId";

        public const string SLOT_ITEM_ID = "Id";
        public const string SLOT_ITEM_IS_ENABLED = "IsEnabled";
        public const string SLOT_ITEM_IS_DAILY = "IsDaily";
        public const string SLOT_ITEM_BASKET_ID = "AttachedBasketId";
        public const string SLOT_ITEM_PRIORITY = "Priority";
        public const string SLOT_FOLDER_COOLDOWN = "Cooldown";
        public const string SLOT_FOLDER_VISIBILITY = "Visibility";
        public const string SLOT_VISIBILITY_ITEM_HERO_DESCRIPTION_ID = "HeroDescriptionId";

        public const string SLOT_COOLDOWN_ITEM_TIME = "Time";
        public const string SLOT_COOLDOWN_ITEM_PERIOD = "Period";

        public const string FOLDER_TIME_PERIOD = "TimePeriod";
        public const string ITEM_TIME_PERIOD_FROM = "FromTime";
        public const string ITEM_TIME_PERIOD_TO = "ToTime";

        public const string FOLDER_DATE_PERIOD = "DatePeriod";
        public const string ITEM_DATE_PERIOD_FROM = "FromDate";
        public const string ITEM_DATE_PERIOD_TO = "ToDate";

        public const string DURATION_TIME_FORMAT = "HH:mm";
        public const string DURATION_DATE_FORMAT = "dd.MM.yyyy HH:mm";

        public const string BATTLE_TYPE_ANY = "Any";

        /// <summary>
        /// Exactly one of these two fields is non-null, depending on which constructor was used.
        /// </summary>
        private string _fileName;
        private XDocument _xDoc;

        public XmlQuestsReader(string fileName)
        {
          _fileName = fileName;
        }

        public XmlQuestsReader(XDocument xDoc)
        {
          _xDoc = xDoc;
        }

        /// <summary>
        /// Returns null when storage loading fails or no Quests folder exists. It throws
        /// KeyNotFoundException when the Baskets or Slots folder, or a basket's QuestIds folder, is
        /// missing, so a document with quests alone is rejected rather than returning null. Quests
        /// are read first, so a malformed quest fails before baskets and slots are touched.
        /// </summary>
        public Descriptions Read()
        {
          var rootFolder = new StorageFolder();
          if (_xDoc != null)
          {
            if (!CStorageSerializer.loadFromXDoc(_xDoc, rootFolder, false))
              return null;
          }
          else
          {
            if (!CStorageSerializer.loadFromFile(_fileName, rootFolder, false, true))
              return null;
          }

          var questsFolder = rootFolder.GetFolder(FOLDER_QUESTS);
          if (questsFolder == null)
            return null;

          Quest[] quests = _ReadQuests(questsFolder);
          Basket[] baskets = _ReadBaskets(rootFolder);
          Slot[] slots = _ReadSlots(rootFolder);

          return new Descriptions(quests, baskets, slots);
        }

        /// <summary>
        /// Every child of the Quests folder is cast to StorageFolder, so a child that is not a
        /// folder throws InvalidCastException. The folder name becomes the quest's Name, while Id
        /// comes from its "Id" item.
        /// </summary>
        private Quest[] _ReadQuests(StorageFolder sf)
        {
          var items = new List<Quest>(sf.Items.Count);
          foreach (StorageFolder qfnf in sf.Items)
          {
            var id = qfnf.Name;
            var questId = qfnf.GetItemAsInt(QUEST_ITEM_ID);
            var questIcon = qfnf.GetItemAsString(QUEST_ITEM_ICON);
            var questDescription = qfnf.GetItemAsString(QUEST_ITEM_DESCRIPTION);

            var ffConditions = qfnf.GetFolder(QUEST_FOLDER_CONDITIONS);
            var conditions = _ReadQuestConditions(ffConditions);

            var reward = Rewards.XmlReader.ReadReward(qfnf, QUEST_FOLDER_REWARD);

			var activity = _ReadDuration(qfnf, QUEST_FOLDER_ACTIVITY);

			// The constructor order puts the folder name into Name and the Description item into
			// Description.
			var q = new Quest(questId, questIcon, id, questDescription, conditions, reward, activity);
            items.Add(q);
          }

          return items.ToArray();
        }

        /// <summary>
        /// Each condition is a subfolder whose name becomes its Description, and CounterMax is read
        /// as a byte. Both counter folders are optional and yield null when they are missing.
        /// </summary>
        private Condition[] _ReadQuestConditions(StorageFolder sf)
        {
          var items = new List<Condition>(sf.Items.Count);
          foreach (StorageFolder qcsf in sf.Items)
          {
            var description = qcsf.Name;
            var iterations = qcsf.GetItemAsByte(QUEST_CONDITION_ITEM_ITERATIONS);

            var counterIncrementFolder = qcsf.GetFolder(QUEST_CONDITION_FOLDER_INCREMENT);
            var counterIncrementCondition = _ReadQuestCounterCondition(counterIncrementFolder);

            var counterResetFolder = qcsf.GetFolder(QUEST_CONDITION_FOLDER_RESET);
            var counterResetCondition = _ReadQuestCounterCondition(counterResetFolder);

            var condition = new Condition(description, iterations, counterIncrementCondition, counterResetCondition);
            items.Add(condition);
          }

          return items.ToArray();
        }


        /// <summary>
        /// Returns null for a missing folder. Otherwise BattleType and BattleResult are read with
        /// "Any" passed as the fallback value.
        /// </summary>
        private CounterCondition _ReadQuestCounterCondition(StorageFolder sf)
        {
          if (sf == null)
            return null;

          var battleTypeString = sf.GetItemAsString(QUEST_CONDITION_COUNTER_ITEM_BATTLE_TYPE, BATTLE_TYPE_ANY);
          var battleResultString = sf.GetItemAsString(QUEST_CONDITION_COUNTER_ITEM_BATTLE_RESULT, BATTLE_TYPE_ANY);

          var heroDescriptions = new List<short>();
          // Collects every nested item named HeroDescriptionId, in any casing, so a counter can
          // list several ids. Three such items give a three-element array, and none gives an empty
          // array.
          foreach (var heroDescriptionItem in sf.Items.Items)
            if (!string.IsNullOrEmpty(heroDescriptionItem.Name) && heroDescriptionItem.Name.Equals(QUEST_CONDITION_COUNTER_ITEM_HERO_DESCRIPTION_ID, StringComparison.InvariantCultureIgnoreCase))
              heroDescriptions.Add((short)heroDescriptionItem.asInt());

          // "Any" in any casing expands to all three battle flags. Other names are parsed ignoring
          // case, and Enum.Parse throws ArgumentException on an unknown name.
          var battleType = (battleTypeString.Equals(BATTLE_TYPE_ANY, StringComparison.InvariantCultureIgnoreCase)) ?
              (BattleType.SyncPVP | BattleType.AsyncPVP | BattleType.AsyncPVE) :
              (BattleType)Enum.Parse(typeof(BattleType), battleTypeString, true);

          // With the "Any" fallback, an omitted result parses to BattleResult.Any.
          var battleResult = (BattleResult)Enum.Parse(typeof(BattleResult), battleResultString, true);

          return new CounterCondition(battleType, battleResult, heroDescriptions.ToArray());
        }

        /// <summary>
        /// Each child of Baskets must be a folder with an "Id" item and a QuestIds folder.
        /// </summary>
        private Basket[] _ReadBaskets(StorageFolder rootFolder)
        {
          var basketsFolder = rootFolder.GetFolder(FOLDER_BASKETS);
          if (basketsFolder == null)
            throw new KeyNotFoundException(string.Format("Папка '{0}' не найдена", FOLDER_BASKETS));

          var items = new List<Basket>(basketsFolder.Items.Count);
          foreach (StorageFolder basketFolder in basketsFolder.Items)
          {
            var id = basketFolder.GetItemAsInt(BASKET_ITEM_ID);
            var questIds = _ReadBasketQuestIds(basketFolder);
            var basket = new Basket(id, questIds);
            items.Add(basket);
          }

          return items.ToArray();
        }

        private BasketQuest[] _ReadBasketQuestIds(StorageFolder rootFolder)
        {
          var questIdsFolder = rootFolder.GetFolder(BASKET_FOLDER_QUEST_IDS);
          if (questIdsFolder == null)
            throw new KeyNotFoundException(string.Format("Папка '{0}' не найдена", BASKET_FOLDER_QUEST_IDS));

          var items = new List<BasketQuest>(questIdsFolder.Items.Count);
          foreach (var questIdItem in questIdsFolder.Items)
          {
            // The item's name carries the quest id and its value carries the count, so an item
            // named "12" with value 3 becomes QuestId 12 with CountInBasket 3. A non-numeric name
            // makes int.Parse throw FormatException. The ids are not checked against the quest
            // list here.
            var questId = int.Parse(questIdItem.Name);
            var countInBasket = questIdItem.asInt();
            items.Add(new BasketQuest() { QuestId = questId, CountInBasket = countInBasket });
          }

          return items.ToArray();
        }

        /// <summary>
        /// Each child of Slots is cast to a folder and read by _ReadSlot, keeping the document
        /// order.
        /// </summary>
        private Slot[] _ReadSlots(StorageFolder rootFolder)
        {
          var slotsFolder = rootFolder.GetFolder(FOLDER_SLOTS);
          if (slotsFolder == null)
            throw new KeyNotFoundException(string.Format("Папка '{0}' не найдена", FOLDER_SLOTS));

          var items = new List<Slot>(slotsFolder.Items.Count);
          foreach (StorageFolder slotFolder in slotsFolder.Items)
          {
            var item = _ReadSlot(slotFolder);
            items.Add(item);
          }

          return items.ToArray();
        }

        /// <summary>
        /// Reads the flat slot items, then the optional Cooldown and Visibility folders, each of
        /// which may yield null.
        /// </summary>
        private Slot _ReadSlot(StorageFolder slotFolder)
        {
          var id = slotFolder.GetItemAsInt(SLOT_ITEM_ID);
          var enabled = slotFolder.GetItemAsBool(SLOT_ITEM_IS_ENABLED);
          var daily = slotFolder.GetItemAsBool(SLOT_ITEM_IS_DAILY);
          int basketId = slotFolder.GetItemAsInt(SLOT_ITEM_BASKET_ID);
          int priority = slotFolder.GetItemAsInt(SLOT_ITEM_PRIORITY);
          var cooldown = _ReadSlotCooldown(slotFolder);
          var visibility = _ReadSlotVisibility(slotFolder);
          return new Slot(id, enabled, daily, basketId, priority, cooldown, visibility);
        }

        /// <summary>
        /// Time takes precedence over Period when both are set. TimeSpan.Parse accepts forms such
        /// as "01:30" (1 hour 30 minutes) or "1.00:00" (one day). Period also accepts "max" in any
        /// casing, which gives TimeSpan.MaxValue. A missing folder, or a folder with neither value,
        /// yields null.
        /// </summary>
        private SlotCooldownTime _ReadSlotCooldown(StorageFolder rootFolder)
        {
          var cooldownFolder = rootFolder.GetFolder(SLOT_FOLDER_COOLDOWN);
          if (cooldownFolder == null)
            return null;

          var time = cooldownFolder.GetItemAsString(SLOT_COOLDOWN_ITEM_TIME);
          if (!string.IsNullOrEmpty(time))
          {
            var timeSpan = TimeSpan.Parse(time);
            return new SlotCooldownTime(Common.SlotCooldownType.Time, timeSpan);
          }

          var period = cooldownFolder.GetItemAsString(SLOT_COOLDOWN_ITEM_PERIOD);
          if (!string.IsNullOrEmpty(period))
          {
            TimeSpan timeSpan;
            if (period.Equals("max", StringComparison.InvariantCultureIgnoreCase))
            {
              timeSpan = TimeSpan.MaxValue;
            }
            else
            { 
            timeSpan = TimeSpan.Parse(period);
            }
            return new SlotCooldownTime(Common.SlotCooldownType.Period, timeSpan);
          }

          return null;
        }

        /// <summary>
        /// The Visibility folder is looked up twice: once here to test that it exists and to
        /// collect hero ids, and again by name inside _ReadDuration. TimePeriod and DatePeriod are
        /// therefore read from inside Visibility.
        /// </summary>
        private SlotVisibilityCondition _ReadSlotVisibility(StorageFolder rootFolder)
        {
          var visibilityFolder = rootFolder.GetFolder(SLOT_FOLDER_VISIBILITY);
          if (visibilityFolder == null)
            return null;

          var duration = _ReadDuration(rootFolder, SLOT_FOLDER_VISIBILITY);

          var heroDescriptions = new List<short>();
          // Uses the same case-insensitive HeroDescriptionId collection as counter conditions and
          // gives an empty array when there are none.
          foreach (var heroDescriptionItem in visibilityFolder.Items.Items)
            if (!string.IsNullOrEmpty(heroDescriptionItem.Name) && heroDescriptionItem.Name.Equals(SLOT_VISIBILITY_ITEM_HERO_DESCRIPTION_ID, StringComparison.InvariantCultureIgnoreCase))
              heroDescriptions.Add((short)heroDescriptionItem.asInt());

          return new SlotVisibilityCondition(duration, heroDescriptions.ToArray());
        }

        /// <summary>
        /// Returns null only when the named folder is absent. Otherwise it returns a Duration whose
        /// time and date are each set only when their subfolder exists. Times go through
        /// TimeSpan.Parse, so "18:30" becomes 18 hours 30 minutes. Dates must match "dd.MM.yyyy
        /// HH:mm" exactly under the invariant culture (two-digit day and month, four-digit year,
        /// 24-hour clock), or ParseExact throws FormatException. Both bounds of a present pair must
        /// parse.
        /// </summary>
        private Duration _ReadDuration(StorageFolder sf, string folderName)
        {
          var durationFolder = sf.GetFolder(folderName);
          if (durationFolder == null)
            return null;

          var duration = new Duration();

          var timePeriodFolder = durationFolder.GetFolder(FOLDER_TIME_PERIOD);
          if (timePeriodFolder != null)
          {
            var fromString = timePeriodFolder.GetItemAsString(ITEM_TIME_PERIOD_FROM);
            var toString = timePeriodFolder.GetItemAsString(ITEM_TIME_PERIOD_TO);
            var fromTime = TimeSpan.Parse(fromString);
            var toTime = TimeSpan.Parse(toString);

            duration.time = new Duration.Time { from = fromTime, to = toTime };
          }

          var datePeriodFolder = durationFolder.GetFolder(FOLDER_DATE_PERIOD);
          if (datePeriodFolder != null)
          {
            var fromString = datePeriodFolder.GetItemAsString(ITEM_DATE_PERIOD_FROM);
            var toString = datePeriodFolder.GetItemAsString(ITEM_DATE_PERIOD_TO);
            var fromDate = DateTime.ParseExact(fromString, DURATION_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
            var toDate = DateTime.ParseExact(toString, DURATION_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);

            duration.date = new Duration.Date { from = fromDate, to = toDate };
          }

          return duration;
        }
      }
    }

    /// <summary>
    /// Read-only view of a quest, implemented by Server.Quest.
    /// </summary>
    public interface IQuest
    {
      int Id { get; }
      IQuestCondition[] Conditions { get; }
      Rewards.Reward Reward { get; }
      IDuration Activity { get; }
    }

    public interface IQuestCondition
    {
      byte Iterations { get; }
      IQuestCounterCondition IncrementCondition { get; }
      IQuestCounterCondition ResetCondition { get; }
    }

    public interface IQuestCounterCondition
    {
      BattleType BattleType { get; }
      BattleResult BattleResult { get; }
      short[] HeroDescriptionIds { get; }
    }

    public interface IBasket
    {
      int Id { get; }
      IBasketQuest[] Quests { get; }
    }

    /// <summary>
    /// Holds the resolved quest object rather than its id.
    /// </summary>
    public interface IBasketQuest
    {
      IQuest Quest { get; }
      int CountInBasket { get; }
    }

    public interface ISlot
    {
      int Id { get; }
      int AttachedBasketId { get; }
      bool IsEnabled { get; }
      bool IsDaily { get; }
      ISlotCooldown Cooldown { get; }
      ISlotVisibility Visibility { get; }
    }

    /// <summary>
    /// Type reflects which cooldown item was given in the data.
    /// </summary>
    public interface ISlotCooldown
    {
      Common.SlotCooldownType Type { get; }
      TimeSpan Value { get; }
    }

    public interface ISlotVisibility
    {
      IDuration Duration { get; }
      short[] HeroDescriptionIds { get; }
    }

    /// <summary>
    /// Time and Date may each be null, and so may the whole Activity or Visibility duration.
    /// </summary>
    public interface IDuration
    {
      IDurationTime Time { get; }
      IDurationDate Date { get; }
    }

    public interface IDurationTime
    {
      TimeSpan From { get; }
      TimeSpan To { get; }
    }

    public interface IDurationDate
    {
      DateTime From { get; }
      DateTime To { get; }
    }

    /// <summary>
    /// Slots is exposed as an array so it can be iterated, while baskets and quests are reached
    /// only by id. The Find methods return null when no entry has the id.
    /// </summary>
    public interface IDescriptions
    {
      ISlot[] Slots { get; }

      IBasket FindBasketById(int basketId);
      ISlot FindSlotById(int slotId);
      IQuest FindQuestById(int questId);
    }
  }
}
