/*
 * Builds the string keys used to look up translated text. Unit-scoped keys (names, descriptions,
 * abilities, runes, skins) assemble a suffix, pass it with the unit class type's name and the unit
 * name to LocalizationHelperMethods.GenerateKey, and lowercase the whole result. Catalogue keys
 * for items, missions, achievements, artefacts and reward queues are instead formatted straight
 * into the bracketed templates below and keep the caller's casing. All members are static and hold
 * no state, so calls can come in any order.
 */
using Shared.Battle;

namespace Shared.Utils
{
    public static class LocalicationKeyGenerationMethods
    {
        /// <summary>
        /// Each template has one {0} slot, so tag "sword" gives "[items_sword_name]". Changing a
        /// template's text changes every key built from it.
        /// </summary>
        public const string PRODUCT_NAME = "[items_{0}_name]";
        public const string PRODUCT_DESC = "[items_{0}_desc]";

        public const string MISSION_NAME = "[MissionInfo_{0}_DisplayName]";
        public const string MISSION_DESC = "[MissionInfo_{0}_DisplayDescription]";

        public const string ACHIEVEMENT_NAME = "[achiev_{0}_name]";
        public const string ACHIEVEMENT_DESC = "[achiev_{0}_desc]";

        public const string ARTEFACT_NAME = "[artefact_{0}_name]";
        public const string ARTEFACT_DESC = "[artefact_{0}_desc]";

        public const string REWARDS_QUEUE_NAME = "[revards_queue_{0}_name]";

        public static string GenerateUnitDescNameKey(UnitClassType unitClassType, string unitName)
        {
            return GenerateKey(unitClassType, unitName, "displayname");
        }

        public static string GenerateUnitDescDescriptionKey(UnitClassType unitClassType, string unitName)
        {
            return GenerateKey(unitClassType, unitName, "description");
        }

        /// <summary>
        /// Passes the slot type and the per-unit index down; the suffix "name" versus "desc" is the
        /// only difference from the description overload.
        /// </summary>
        public static string GenerateAbilityNameKey(UnitClassType unitClassType, string unitName, CommonData.AbilitySlotType abilitySlotType, int index)
        {
            return GenerateAbilityKey(unitClassType, unitName, abilitySlotType, index, "name");
        }

        public static string GenerateAbilityDescriptionKey(UnitClassType unitClassType, string unitName, CommonData.AbilitySlotType abilitySlotType, int index)
        {
            return GenerateAbilityKey(unitClassType, unitName, abilitySlotType, index, "desc");
        }

        public static string GenerateRuneNameKey(UnitClassType unitClassType, string unitName, string runeTag)
        {
            return GenerateRuneKey(unitClassType, unitName, runeTag, "name");
        }

        public static string GenerateRuneDescriptionKey(UnitClassType unitClassType, string unitName, string runeTag)
        {
            return GenerateRuneKey(unitClassType, unitName, runeTag, "desc");
        }

        /// <summary>
        /// Only a name key exists for skins; the skin name leads the suffix, so skin "gold" yields
        /// "gold_skin_name" before the unit parts are added.
        /// </summary>
        public static string GenerateSkinNameKey(UnitClassType unitClassType, string unitName, string skinName)
        {
            return GenerateSkinKey(unitClassType, unitName, skinName, "name");
        }

        public static string GenerateItemNameKey(string tag)
        {
            return string.Format(PRODUCT_NAME, tag);
        }

        public static string GenerateItemDescriptionKey(string tag)
        {
            return string.Format(PRODUCT_DESC, tag);
        }

        /// <summary>
        /// Takes the mission uid as is; unlike the unit keys the result is not lowercased, so
        /// "Daily1" gives "[MissionInfo_Daily1_DisplayName]".
        /// </summary>
        public static string GenerateMissionNameKey(string uid)
        {
            return string.Format(MISSION_NAME, uid);
        }

        public static string GenerateMissionDescriptionKey(string uid)
        {
            return string.Format(MISSION_DESC, uid);
        }

        public static string GenerateAchievementNameKey(string tag)
        {
            return string.Format(ACHIEVEMENT_NAME, tag);
        }

        public static string GenerateAchievementDescriptionKey(string tag)
        {
            return string.Format(ACHIEVEMENT_DESC, tag);
        }

        public static string GenerateRewardsQueueNameKey(string tag)
        {
            return string.Format(REWARDS_QUEUE_NAME, tag);
        }

        public static string GenerateArtefactNameKey(string tag)
        {
            return string.Format(ARTEFACT_NAME, tag);
        }

        public static string GenerateArtefactDescriptionKey(string tag)
        {
            return string.Format(ARTEFACT_DESC, tag);
        }

        /*
         * Кей must be ability_{0}_{1}_{2},
            {0} - ability unique index,
            {1} - AbilitySlotType (Attack, Passive, Skill)
            {2} - name or desc
            for example: ability_2_Skill_name (for name of second skill)
         */
        private static string GenerateAbilityKey(UnitClassType unitClassType, string unitName, CommonData.AbilitySlotType abilitySlotType, int index, string suffix)
        {
            // A fresh builder per call keeps the helper free of shared state.
            var sb = new System.Text.StringBuilder();
            sb.Append("ability_");
            sb.Append(index);
            sb.Append("_");
            // Appending the enum writes its member name, such as Skill; the later ToLower in
            // GenerateKey turns "ability_2_Skill_name" into "ability_2_skill_name".
            sb.Append(abilitySlotType);
            sb.Append("_");
            sb.Append(suffix);

            return GenerateKey(unitClassType, unitName, sb.ToString());
        }

        private static string GenerateRuneKey(UnitClassType unitClassType, string unitName, string runeTag, string suffix)
        {
            var sb = new System.Text.StringBuilder();
            // For rune tag "fire" and suffix "desc" this builds "rune_fire_desc".
            sb.Append("rune_");
            sb.Append(runeTag);
            sb.Append("_");
            sb.Append(suffix);

            return GenerateKey(unitClassType, unitName, sb.ToString());
        }

        private static string GenerateSkinKey(UnitClassType unitClassType, string unitName, string skinName, string suffix)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(skinName);
            sb.Append("_skin_");
            sb.Append(suffix);

            return GenerateKey(unitClassType, unitName, sb.ToString());
        }

        private static string GenerateKey(UnitClassType unitClassType, string unitName, string suffix)
        {
            // Lowercasing is applied after the helper combines the parts, so the class type name,
            // the unit name and every suffix all end up lowercase; callers may pass mixed-case
            // names and still get the same key.
            return LocalizationHelperMethods.GenerateKey(unitClassType.ToString(), unitName, suffix).ToLower();
        }
    }
}
