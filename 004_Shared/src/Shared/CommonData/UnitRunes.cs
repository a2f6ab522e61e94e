/*
 * The runes a hero kind can take: each rune's level and place in its level, the colour it is
 * drawn in and its 50-pixel icon. A hero in battle has some of them enabled (IUnit.ActiveRunes,
 * by index in Runes). The shipped descriptions carry none.
 */
using System.Collections.Generic;

namespace Shared.CommonData
{
	public class UnitRuneDescription
	{
		public int Level;
		public int OrderInLevel;
		public Shared.Color32 RuneColor;
		public string Icon50;
	}

	public class UnitRunes
	{
		private readonly List<UnitRuneDescription> mRunes = new List<UnitRuneDescription>();

		public List<UnitRuneDescription> Runes { get { return mRunes; } }

		/// <summary>The 50-pixel icon of the rune at that level and place, or null.</summary>
		public string GetIcon50(int level, int orderInLevel)
		{
			foreach (UnitRuneDescription rune in mRunes)
			{
				if (rune.Level == level && rune.OrderInLevel == orderInLevel)
					return rune.Icon50;
			}
			return null;
		}
	}
}
