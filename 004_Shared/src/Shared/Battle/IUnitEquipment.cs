/*
 * Equipment levels, stored as bytes, so each is 0 to 255.
 */
namespace Shared.Battle {
	public interface IUnitEquipment {
		byte[] Levels { get; }
	}
}
