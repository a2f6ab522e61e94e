/*
 * Converts editor quest and slot descriptions into client display models. For each quest,
 * ConvertFrom localizes the description, fills its time, date, counter, battle type, role and
 * hero-name placeholders with color-wrapped values, and gathers its rewards. Slots are copied
 * field by field. The resulting Descriptions looks quests and slots up by scanning its arrays.
 */
using Quests.Common;
using Shared.Protocol.Rewards;
using Shared.CommonData;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Shared.Meta;
using I2.Loc;
using Client;

namespace Shared.Meta {
  public static class ClientQuests {
    /// <summary>
    /// {0} receives the quest id, so quest 7 maps to "[Quest_7_description]". These fields are
    /// mutable statics, so any change affects every later conversion.
    /// </summary>
    public static string QuestLocalisationDescriptionPattern = "[Quest_{0}_description]";
    public static string QuestLocalisationNamePattern = "[Quest_{0}_name]";
    public static string QuestLocalisationBattleTypePattern = "[Quest_battleType_{0}]";

    /// <summary>
    /// Select runs lazily, so its ArgumentExceptions surface during ToArray, and one bad quest
    /// aborts the whole conversion.
    /// </summary>
    public static Descriptions ConvertFrom(Quests.Common.Descriptions editorDescriptions, IUnitDescriptions heroDescriptions, IInventoryDescriptions itemDescriptions) {
      Quest[] quests = editorDescriptions.Quests.Select(q => {
        // Only the editor field is checked; the displayed text comes from the localization lookup
        // below.
        if (string.IsNullOrEmpty(q.Description)) {
          throw new ArgumentException("Описание квеста не может быть пустым.");
        }

        string descriptionKey = string.Format(QuestLocalisationDescriptionPattern, q.Id);
        var description = new StringBuilder(ScriptLocalization.Get(descriptionKey, true, Constants.QUEST_DESCRIPTION_CHARACTERS_COUNT));

        if (q.Activity != null) {
          // Time and date placeholders are filled only when the matching activity data exists;
          // otherwise they stay in the text as written.
          if (q.Activity.time != null) {
            description.Replace("{FromTime}", wrapColor(q.Activity.time.from.ToString()));
            description.Replace("{ToTime}", wrapColor(q.Activity.time.to.ToString()));
          }

          if (q.Activity.date != null) {
            description.Replace("{FromDate}", wrapColor(q.Activity.date.from.ToString()));
            description.Replace("{ToDate}", wrapColor(q.Activity.date.to.ToString()));
          }
        }

        if (q.Condition == null) {
          throw new ArgumentException("У квеста должны быть указаны условия его выполнения.");
        }

        var battleTypeKey = string.Format(QuestLocalisationBattleTypePattern, q.Condition.CounterIncrementCondition.BattleType.ToString());

        // Only COOP, CHALLENGE and PVP get their own term, e.g. PVP gives
        // "[Quest_battleType_PVP]". Every other type uses "[Quest_battleType_any]".
        switch (q.Condition.CounterIncrementCondition.BattleType) {
        case BattleType.COOP:
        case BattleType.CHALLENGE:
        case BattleType.PVP:
          battleTypeKey = string.Format(QuestLocalisationBattleTypePattern, q.Condition.CounterIncrementCondition.BattleType.ToString());
          break;
        default:
          battleTypeKey = string.Format(QuestLocalisationBattleTypePattern, "any");
          break;
        }

        var battleType = ScriptLocalization.Get(battleTypeKey);

        description.Replace("{CounterMax}", wrapColor(q.Condition.Iterations.ToString()));
        description.Replace("{BattleType}", wrapColor(battleType));

        // Both helpers edit the same builder in place and return it.
        description = ReplaceRole(description);
        description = ReplaceName(description, heroDescriptions);

        var rewards = new List<RewardInfo>();

        if (q.Reward != null) {
          // Rewards with a value of zero or less are dropped.
          Action<RewardItemType, short, int> addReward = (type, subtype, value) => {
            if (value > 0) {
              rewards.Add(new RewardInfo {
                Type = type,
                Subtype = subtype,
                Value = value
              });
            }
          };

          if (q.Reward.experiences != null && q.Reward.experiences.Length > 0) {
            foreach (var experience in q.Reward.experiences) {
              addReward(RewardItemType.HERO_EXPERIENCE, experience.id, experience.value);
            }
          }

          // Account experience has no subtype, so 0 is stored.
          if (q.Reward.accountExperience != null) {
            addReward(RewardItemType.ACCOUNT_EXPERIENCE, 0, q.Reward.accountExperience.value);
          }

          // This must stay inside the Reward null check because the helper reads quest.Reward
          // directly.
          AddInventoryItemsReward(rewards, q, itemDescriptions);
        }

        var nameKey = string.Format(QuestLocalisationNamePattern, q.Id);

        return new Quest {
          Id = q.Id,
          Name = ScriptLocalization.Get(nameKey),
          Description = description.ToString(),
          Icon = q.Icon,
          CounterMax = q.Condition.Iterations,
          Rewards = rewards.ToArray()
        };
      }).ToArray();

      // IsDaily is true only for the DAILY slot type.
      Slot[] slots = editorDescriptions.Slots.Select(s => {
        return new Slot {
          Id = s.Id,
          Priority = s.Priority,
          IsDaily = (s.Type == Quests.SlotType.DAILY),
          CanReroll = s.CanReroll,
        };
      }).ToArray();

      return new Descriptions {
        Quests = quests,
        Slots = slots
      };
    }

    /// <summary>
    /// Items whose tag has no item data are skipped silently. Unlike addReward, this keeps items of
    /// any count.
    /// </summary>
    private static void AddInventoryItemsReward(List<RewardInfo> rewards, Quests.Common.Quest quest, IInventoryDescriptions itemDescriptions) {
      if (quest.Reward.Items != null) {
        foreach (var item in quest.Reward.Items) {
          IItemData itemData = itemDescriptions.GetItemData(item.ItemTag);
          if (itemData != null) {
            rewards.Add(new RewardInfo {
              Type    = RewardItemType.INVENTORY_ITEM,
              Subtype = itemData.Id,
              Value   = item.Count
            });
          }
        }
      }
    }

    /// <summary>
    /// Scans a snapshot of the text taken once, so indexes stay valid while the builder changes.
    /// Only the single character after the key is read as the role id: "{CharacterRole=2}" is
    /// replaced by the color-wrapped "[hero_role_2]" term. Each replacement covers every identical
    /// placeholder.
    /// </summary>
    private static StringBuilder ReplaceRole(StringBuilder description) {
      var roleIndex = 0;
      var descriptionString = description.ToString();
      var roleKey = "{CharacterRole=";

      // Ищем индекс первого вхождения {CharacterRole=
      while (true) {
        roleIndex = descriptionString.IndexOf(roleKey, roleIndex);
        if (roleIndex == -1) {
          break;
        }

        // Searching on past the key keeps IndexOf from finding the same occurrence again, which
        // lets the loop end.
        roleIndex += roleKey.Length;

        // Вычленяем ролевое id и плюсуем ключ и '}'.

        var roleId = descriptionString[roleIndex].ToString();
        var roleReplacementKey = roleKey + roleId + "}";

        // Находим строку и вставляем её в описание.

        var roleForIdTerm = string.Format("[hero_role_{0}]", roleId);
        description.Replace(roleReplacementKey, wrapColor(ScriptLocalization.Get(roleForIdTerm)));
      }

      // Возвращаем что получилось.

      return description;
    }

    /// <summary>
    /// Uses the same single-character scan as ReplaceRole. The character is parsed as a hero id and
    /// looked up for its display name. If parsing or the lookup fails, an error is logged and the
    /// placeholder stays in the text.
    /// </summary>
    private static StringBuilder ReplaceName(StringBuilder description, IUnitDescriptions heroDescriptions) {
      var descriptionString = description.ToString();
      var characterNameKey = "{CharacterName=";
      var characterNameIndex = 0;

      // Ищем индекс первого вхождения {CharacterName=
      while (true) {
        characterNameIndex = descriptionString.IndexOf(characterNameKey, characterNameIndex);
        if (characterNameIndex == -1) {
          break;
        }

        characterNameIndex += characterNameKey.Length;

        // Вычленяем id и плюсуем ключ и '}'.

        var characterIdString = descriptionString[characterNameIndex].ToString();
        var characterNameReplacementKey = characterNameKey + characterIdString + "}";

        // Из id переводим в имя персонажа.

        short characterId;
        if (short.TryParse(characterIdString, out characterId)) {
          UnitDescription characterDescription = null;
          if (heroDescriptions.UnitDescriptions.TryGetValue(characterId, out characterDescription)) {
            string characterName = characterDescription.DisplayName;
            description.Replace(characterNameReplacementKey, wrapColor(characterName));
          } else {
            Log.e("cant find hero description with id: {0}", characterId);
          }
        } else {
          Log.e("Cant parse hero id: {0}", characterIdString);
        }
      }

      // Возвращаем что получилось.
      return description;
    }

    /// <summary>
    /// With the default, wrapColor("5") gives "&lt;#d9f4fd&gt;5&lt;/color&gt;".
    /// </summary>
    public static string wrapColor(string value, string hexColor = "#d9f4fd") {
      return string.Format("<{0}>{1}</color>", hexColor, value);
    }

    public class Quest {
      public int Id;
      public int CounterMax;
      public RewardInfo[] Rewards;
      public string Name;
      public string Description;
      public string Icon;
    }

    public class Slot {
      public int Id;
      public int Priority;
      public bool IsDaily;
      public bool CanReroll;
    }

    public class Descriptions {
      public Slot[] Slots;
      public Quest[] Quests;

      /// <summary>
      /// Linear scan returning the first match, or null when no slot has the id.
      /// </summary>
      public Slot FindSlotById(int slotId) {
        foreach (var slot in Slots) {
          if (slot.Id == slotId) {
            return slot;
          }
        }

        return null;
      }

      /// <summary>
      /// Linear scan returning the first match, or null when no quest has the id.
      /// </summary>
      public Quest FindQuestById(int questId) {
        foreach (var quest in Quests) {
          if (quest.Id == questId) {
            return quest;
          }
        }

        return null;
      }
    }
  }
}
