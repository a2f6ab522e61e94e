/*
 * Value type that takes a snapshot of one recommended artefact for display. From the player's
 * artefact and the description tables it resolves the localized title, passive ability names, stat
 * buffs for the artefact's level, icon and rarity. A null player artefact produces an empty value
 * with DescID -1, which IsValid reports as invalid and which ArtefactsView uses to hide that slot.
 */
using System.Collections.Generic;
using Client.CoreLoop;
using Shared.Battle.Artefacts;
using Shared.CommonData;
using Shared.Utils;
using I2.Loc;
using System.Text;

namespace Client.UI.Battle.Artefacts
{
    /// <summary>
    /// As a struct it can also be default-constructed, and then descID is 0 and IsValid is true;
    /// only the constructor's null branch sets -1.
    /// </summary>
    struct RecommendedArtefactData
    {
        private UnityEngine.Sprite icon;
        private bool isSpark;
        private int level;
        private short descID;
        private string title;
        private string abilityTitle;
        private ArtefactRarity rarity;
        private IEnumerable<IBuffData> statBuffs;

        public RecommendedArtefactData(IPlayerArtefact playerArtefact, IArtefactsData artefactsData)
        {
            if (playerArtefact != null)
            {
                IArtefactData desc = artefactsData.ArtefactsDescriptions.GetDescription(playerArtefact.DescId);

                // Spark artefacts get no ability title; all other artefacts list their passive
                // abilities.
                isSpark = (desc.Type == ArtefactType.Spark);
                descID = playerArtefact.DescId;
                level = playerArtefact.Level;
                title = ScriptLocalization.GetUseKeyIfEmpty(LocalicationKeyGenerationMethods.GenerateArtefactNameKey(desc.Tag));

                if (!isSpark)
                {
                    // The description is cast with as, so a non-spark description is expected to
                    // be a battle artefact.
                    IBattleArtefactData battleArtefactDesc = desc as IBattleArtefactData;
                    abilityTitle = GetPassiveAbilityNames(battleArtefactDesc);
                }
                else
                {
                    abilityTitle = null;
                }
                // Level 0 reads level 1 data, so level 0 gives level 1 and level 3 gives level 3.
                statBuffs = desc.GetLevelData(level > 0 ? level : 1).Buffs;

                IArtefactShardItemData itemDesc = artefactsData.InventoryDescriptions.GetItemData(desc.ShardItemId) as IArtefactShardItemData;

                // If the shard item is missing or is not a shard item, the icon is null and the
                // rarity falls back to Common.
                if (itemDesc != null)
                {
                    icon = ResourceSystem.Instance.LoadAsset<UnityEngine.Sprite>(itemDesc.Icon);
                    rarity = itemDesc.Rarity;
                }
                else
                {
                    icon = null;
                    rarity = ArtefactRarity.Common;
                }
            }
            else
            {
                // A struct constructor must assign every field on each path, so the empty branch
                // sets all of them.
                descID = -1;
                level = 0;
                isSpark = false;
                icon = null;
                title = null;
                abilityTitle = null;
                rarity = ArtefactRarity.Common;
                statBuffs = null;
            }
        }

        private static string GetPassiveAbilityNames(IBattleArtefactData battleArtefactDesc)
        {
            StringBuilder builder = new StringBuilder();
            // Joins the localized titles with ", " between them but not after the last one, for
            // example "A, B, C"; with no abilities the result is an empty string.
            for (int i = 0, count = battleArtefactDesc.PassiveAbilitiesCount; i < count; i++)
            {
                IArtefactAbility artefactAbilityData = battleArtefactDesc.PassiveAbilityAtIndex(i);
                string title, tag;
                ushort level;

                artefactAbilityData.GetAbilityInfo(out title, out tag, out level);

                builder.Append(ScriptLocalization.GetUseKeyIfEmpty(title));

                if (i != count - 1)
                {
                    builder.Append(", ");
                }
            }

            return builder.ToString();
        }

        public short DescID
        {
            get
            {
                return descID;
            }
        }
        public int Level
        {
            get
            {
                return level;
            }
        }

        public UnityEngine.Sprite Icon
        {
            get
            {
                return icon;
            }
        }

        public bool IsSpark
        {
            get
            {
                return isSpark;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
        }

        public string AbilityTitle
        {
            get
            {
                return abilityTitle;
            }
        }

        public IEnumerable<IBuffData> StatBuffs
        {
            get
            {
                return statBuffs;
            }
        }

        /// <summary>
        /// Only the constructor's null branch sets -1; a real artefact keeps its own description
        /// id.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return (descID != -1);
            }
        }

        public ArtefactRarity Rarity
        {
            get
            {
                return rarity;
            }
        }
    }
}
