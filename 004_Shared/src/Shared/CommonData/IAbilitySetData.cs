/*
 * The abilities of a unit as its creation message carries them: one entry per slot.
 */
namespace Shared.CommonData
{
	public interface IAbilitySetData
	{
		AbilitySlotData[] Slots { get; }
	}
}
