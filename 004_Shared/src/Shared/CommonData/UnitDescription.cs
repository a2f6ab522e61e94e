/*
 * The design data of one unit kind (hero, minion, tower...): its description id, -1 for a
 * description that is no real unit, and the artefacts it recommends to its player.
 */
namespace Shared.CommonData
{
	public class UnitDescription
	{
		public UnitDescription()
		{
			DescriptionId = -1;
			RecommendedArtefacts = new short[0];
		}

		public short DescriptionId { get; set; }

		public string DisplayName { get; set; }

		/// <summary>
		/// Ids of artefact descriptions; never null.
		/// </summary>
		public short[] RecommendedArtefacts { get; set; }
	}
}
