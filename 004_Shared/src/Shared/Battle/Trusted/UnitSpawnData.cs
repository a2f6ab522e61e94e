/*
 * One kind of unit a spawn point makes in each wave: its description, skin and how many.
 */
namespace Shared.Battle.Trusted
{
	public class UnitSpawnData
	{
		public short DescriptionId { get; set; }

		public short SkinId { get; set; }

		public int Count { get; set; }
	}
}
