/*
 * The art of a unit kind, per skin variant: the asset paths the HUD shows it with (its icon, its
 * icon sprite, its rune icons). The shipped descriptions carry none, so every path is null and
 * the HUD shows no picture; GetData then falls back to variant 0 when asked to.
 */
using System.Collections.Generic;

namespace Shared.CommonData
{
	public enum UnitSkinDataKind : byte
	{
		Icon,
		IconSpriteName,
	}

	public class UnitSkinData
	{
		private readonly Dictionary<int, Dictionary<UnitSkinDataKind, string>> mVariants = new Dictionary<int, Dictionary<UnitSkinDataKind, string>>();

		public void SetData(UnitSkinDataKind kind, int variant, string value)
		{
			Dictionary<UnitSkinDataKind, string> data;
			if (!mVariants.TryGetValue(variant, out data))
				mVariants[variant] = data = new Dictionary<UnitSkinDataKind, string>();
			data[kind] = value;
		}

		/// <summary>
		/// The path of that kind for the variant; with useDefault, that of variant 0 when the
		/// variant has none. Null when there is none.
		/// </summary>
		public string GetData(UnitSkinDataKind kind, int variant, bool useDefault)
		{
			Dictionary<UnitSkinDataKind, string> data;
			string value;
			if (mVariants.TryGetValue(variant, out data) && data.TryGetValue(kind, out value))
				return value;
			return useDefault && variant != 0 ? GetData(kind, 0, false) : null;
		}
	}
}
