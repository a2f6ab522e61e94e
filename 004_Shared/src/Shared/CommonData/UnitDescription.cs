/*
 * The design data of one unit kind (hero, minion, tower...): its description id, -1 for a
 * description that is no real unit, its name and class, the artefacts it recommends to its player,
 * its art (icons per skin) and the runes it can take,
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
