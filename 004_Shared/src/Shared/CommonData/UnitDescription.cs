/*
 * The design data of one unit kind (hero, minion, tower...): its description id, -1 for a
 * description that is no real unit, its name and class, the artefacts it recommends to its player,
 * its art (icons per skin), its abilities (slots, their icons and how they aim) and the runes it can take,
 * and the texts shown for it: DisplayName and Description, set in the player's language when the
 * descriptions are loaded (null until then, or when the language has no text).
 */
using Shared.Battle;

namespace Shared.CommonData
{
	public class UnitDescription
	{
		public UnitDescription()
		{
			DescriptionId = -1;
			RecommendedArtefacts = new short[0];
			SkinData = new UnitSkinData();
			UnitRunes = new UnitRunes();
			Abilities = new AbilitySetData(new AbilitySlotData[0]);
			mAbilityIcons = new System.Collections.Generic.Dictionary<int, string>();
			mTargetSelectors = new System.Collections.Generic.Dictionary<int, Shared.Battle.Common.ITargetSelectorData>();
		}

		private readonly System.Collections.Generic.Dictionary<int, string> mAbilityIcons;
		private readonly System.Collections.Generic.Dictionary<int, Shared.Battle.Common.ITargetSelectorData> mTargetSelectors;

		/// <summary>
		/// The unit's ability slots, as its ability descriptions show them (titles and texts are
		/// localization keys).
		/// </summary>
		public IAbilitySetData Abilities { get; set; }

		/// <summary>
		/// The icon of the ability in the slot of that type id, or null.
		/// </summary>
		public string GetAbilityIcon(int slotTypeId)
		{
			string icon;
			return mAbilityIcons.TryGetValue(slotTypeId, out icon) ? icon : null;
		}

		public void SetAbilityIcon(int slotTypeId, string icon)
		{
			mAbilityIcons[slotTypeId] = icon;
		}

		/// <summary>
		/// How the ability of that id aims, or null.
		/// </summary>
		public Shared.Battle.Common.ITargetSelectorData GetTargetSelector(int abilityId)
		{
			Shared.Battle.Common.ITargetSelectorData selector;
			return mTargetSelectors.TryGetValue(abilityId, out selector) ? selector : null;
		}

		public void SetTargetSelector(int abilityId, Shared.Battle.Common.ITargetSelectorData selector)
		{
			mTargetSelectors[abilityId] = selector;
		}

		/// <summary>
		/// The runes the hero kind can take.
		/// </summary>
		public UnitRunes UnitRunes { get; private set; }

		public string GetRuneIcon50(int level, int orderInLevel)
		{
			return UnitRunes.GetIcon50(level, orderInLevel);
		}

		/// <summary>
		/// The unit's art per skin variant (the HUD's icons).
		/// </summary>
		public UnitSkinData SkinData { get; private set; }

		public string GetSkinData(UnitSkinDataKind kind, int variant)
		{
			return SkinData.GetData(kind, variant, true);
		}

		public short DescriptionId { get; set; }

		/// <summary>
		/// The design name, which the localization keys are made from.
		/// </summary>
		public string Name { get; set; }

		public UnitClassType ClassType { get; set; }

		public string DisplayName { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// Ids of artefact descriptions; never null.
		/// </summary>
		public short[] RecommendedArtefacts { get; set; }

		public void SetLocalizedDisplayName(string displayName)
		{
			DisplayName = displayName;
		}

		public void SetLocalizedDescription(string description)
		{
			Description = description;
		}
	}
}
