/*
 * The unit descriptions of a battle, by description id.
 */
using System.Collections.Generic;

namespace Shared.CommonData
{
	public class Descriptions
	{
		private readonly Dictionary<short, UnitDescription> mUnitDescriptions = new Dictionary<short, UnitDescription>();

		public Descriptions()
		{
		}

		public Descriptions(IEnumerable<UnitDescription> units)
		{
			foreach (var unit in units)
				mUnitDescriptions[unit.DescriptionId] = unit;
		}

		public Dictionary<short, UnitDescription> UnitDescriptions { get { return mUnitDescriptions; } }

		/// <summary>
		/// Null when no unit has the id.
		/// </summary>
		public UnitDescription GetUnitDescription(short descriptionId)
		{
			UnitDescription result;
			return mUnitDescriptions.TryGetValue(descriptionId, out result) ? result : null;
		}
	}
}
