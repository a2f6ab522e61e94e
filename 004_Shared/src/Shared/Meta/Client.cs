/*
 * Turns the parsed editor quest data into display records for the game client. ConvertFrom walks
 * each quest once and fills the placeholders of its description template in a fixed order:
 * activity times and dates first, then the counter target and battle type from the first
 * condition, then role and hero-name tokens. It also flattens the quest's reward into a list of
 * RewardInfo entries that have positive amounts. Slots are copied with only their id, priority and
 * daily flag. The resulting Descriptions answers lookups by id through linear scans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.CommonData;
using Shared.Protocol.Rewards;
using ResourceType = Shared.Protocol.Rewards.RewardResourcesSubtype;

namespace Shared.Meta
{
#pragma warning disable CS1591 // Отсутствует комментарий XML для открытого видимого типа или члена

  public partial class Quests
  {
    public static class Client
    {
      public static Descriptions ConvertFrom(Common.Descriptions editorDescriptions, Shared.CommonData.Descriptions heroDescriptions)
      {
        // A quest with an empty description or no conditions aborts the whole conversion with
        // ArgumentException, so no partial result is ever returned.
        var quests = editorDescriptions.Quests.Select(q =>
        {
          if (string.IsNullOrEmpty(q.Description))
            throw new ArgumentException("Описание квеста не может быть пустым.");

          var description = new System.Text.StringBuilder(q.Description);

          // A placeholder whose part of the activity is absent stays in the text unchanged.
          // TimeSpan prints as hh:mm:ss, so a FromTime of 18:30 becomes "18:30:00". DateTime
          // prints in the current culture's format.
          if (q.Activity != null)
          {
            if (q.Activity.time != null)
            {
              description.Replace("{FromTime}", wrapColor(q.Activity.time.from.ToString()));
              description.Replace("{ToTime}", wrapColor(q.Activity.time.to.ToString()));
            }

            if (q.Activity.date != null)
            {
              description.Replace("{FromDate}", wrapColor(q.Activity.date.from.ToString()));
              description.Replace("{ToDate}", wrapColor(q.Activity.date.to.ToString()));
            }
          }

          // Only the first condition feeds the {CounterMax} and {BattleType} tokens and the
          // CounterMax field.
          var c = q.Conditions.FirstOrDefault();
          if (c == null)
            throw new ArgumentException("У квеста должны быть указаны условия его выполнения.");

          var battleType = "any";
          // A condition read as "Any" carries the combined SyncPVP | AsyncPVP | AsyncPVE flags.
          // That combination matches no case, so the text keeps "any", as it does for any other
          // flag combination.
          switch (c.CounterIncrementCondition.BattleType)
          {
            case BattleType.SyncPVP:
              battleType = "PvP";
              break;

            case BattleType.AsyncPVP:
              battleType = "Practice";
              break;

            case BattleType.AsyncPVE:
              battleType = "Mission";
              break;
          }
          description.Replace("{CounterMax}", wrapColor(c.Iterations.ToString()));
          description.Replace("{BattleType}", wrapColor(battleType));
          // Role tokens are filled before name tokens, and each pass scans the text as it stood
          // before its own replacements.
          description = ReplaceRole(description);
          description = ReplaceName(description, heroDescriptions);

          var rewards = new List<RewardInfo>();
          if (q.Reward != null)
          {
            // Zero or negative amounts are dropped, so a reward with all-zero resources yields an
            // empty Rewards array.
            Action<RewardType, short, int> addReward = (RewardType type, short subtype, int value) =>
            {
              if (value > 0)
                rewards.Add(new RewardInfo() { Type = type, Subtype = subtype, Value = value });
            };
            if (q.Reward.resources != null)
            {
              addReward.Invoke(RewardType.Resource, (short)ResourceType.Uncom, q.Reward.resources.UncomValue);
              addReward.Invoke(RewardType.Resource, (short)ResourceType.Rare, q.Reward.resources.RareValue);
              addReward.Invoke(RewardType.Resource, (short)ResourceType.Hard, q.Reward.resources.HardValue);
              addReward.Invoke(RewardType.Resource, (short)ResourceType.Soft, q.Reward.resources.SoftValue);
            }

            // Hero and account experience are added whether or not the reward has a resources
            // block.
            if (q.Reward.experiences != null && q.Reward.experiences.Length > 0)
            {
              foreach (var heroExp in q.Reward.experiences)
                addReward.Invoke(RewardType.HeroExperience, heroExp.id, heroExp.value);
            }

            if (q.Reward.accountExperience != null)
              addReward.Invoke(RewardType.AccountExperience, 0, q.Reward.accountExperience.value);
          }

          return new Quest
          {
            Id = q.Id,
            Name = q.Name,
            Description = description.ToString(),
            Icon = q.Icon,
            CounterMax = q.Conditions.First().Iterations,
            Rewards = rewards.ToArray(),
          };
        }).ToArray();

        var slots = editorDescriptions.Slots.Select(s => new Slot()
        {
          Id = s.Id,
          Priority = s.Priority,
          IsDaily = s.IsDaily,
        }).ToArray();

        return new Descriptions()
        {
          Quests = quests,
          Slots = slots,
        };
      }

      /// <summary>
      /// Finds each "{CharacterRole=" token and takes exactly one character after it as the role,
      /// so "{CharacterRole=2}" becomes the name of the CharacterRole member with value 2.
      /// StringBuilder.Replace swaps every identical token at once. The scan keeps walking the
      /// original string, so later duplicates are found again and their replacement changes
      /// nothing. Enum.Parse throws when the character is neither a number nor a member name.
      /// </summary>
      private static System.Text.StringBuilder ReplaceRole(System.Text.StringBuilder description)
      {
        var index = 0;
        var str = description.ToString();
        var startSearch = "{CharacterRole=";

        while ((index = str.IndexOf(startSearch, index)) != -1)
        {
          index += startSearch.Length;
          var roleID = str[index].ToString();
          var search = startSearch + roleID + "}";

          var role = (CharacterRole)Enum.Parse(typeof(CharacterRole), roleID);
          var replacedString = role.ToString();
          description.Replace(search, replacedString);
        }
        return description;
      }

      /// <summary>
      /// Uses the same one-character scan for "{CharacterName=". The digit is a key into
      /// heroDescriptions.UnitDescriptions, and the token becomes that unit's DisplayName. A
      /// non-digit or unknown id is logged and the token stays in the text; for example,
      /// "{CharacterName=9}" remains when no unit 9 exists.
      /// </summary>
      private static System.Text.StringBuilder ReplaceName(System.Text.StringBuilder description, Shared.CommonData.Descriptions heroDescriptions)
      {
        var str = description.ToString();
        var startSearch = "{CharacterName=";
        var index = 0;
        while ((index = str.IndexOf(startSearch, index)) != -1)
        {
          index += startSearch.Length;
          var heroDescriptionIdRaw = str[index].ToString();
          var search = startSearch + heroDescriptionIdRaw + "}";

          short heroDescriptionId;
          if (short.TryParse(heroDescriptionIdRaw, out heroDescriptionId))
          {
            Shared.CommonData.UnitDescription heroDescription;
            if (heroDescriptions.UnitDescriptions.TryGetValue(heroDescriptionId, out heroDescription))
            {
              var replacedString = heroDescription.DisplayName;
              description.Replace(search, replacedString);
            }
            else
            {
              Log.e("cant find hero description with id: {0}", heroDescriptionId);
            }
          }
          else
          {
            Log.e("Cant parse hero id: {0}", heroDescriptionIdRaw);
          }
        }
        return description;
      }

      /// <summary>
      /// Wraps a value in a rich-text color tag, so wrapColor("5") gives
      /// "&lt;#8EC7FB&gt;5&lt;/color&gt;".
      /// </summary>
      public static string wrapColor(string value, string hexColor = "#8EC7FB")
      {
        return string.Format("<{0}>{1}</color>", hexColor, value);
      }

      /// <summary>
      /// CounterMax mirrors Iterations of the quest's first condition, and Rewards holds only
      /// positive amounts.
      /// </summary>
      public class Quest
      {
        public int Id;
        public int CounterMax;
        public RewardInfo[] Rewards;
        public string Name;
        public string Description;
        public string Icon;
      }

      public class Slot
      {
        public int Id;
        public int Priority;
        public bool IsDaily;
      }

      public class Descriptions
      {
        public Slot[] Slots;
        public Quest[] Quests;

        /// <summary>
        /// Returns the first slot with the given id, or null when none matches. FindQuestById below
        /// works the same way over Quests.
        /// </summary>
        public Slot FindSlotById(int slotId)
        {
          foreach (var slot in Slots)
            if (slot.Id == slotId)
              return slot;

          return null;
        }

        public Quest FindQuestById(int questId)
        {
          foreach (var quest in Quests)
            if (quest.Id == questId)
              return quest;

          return null;
        }
      }
    }
  }
}
