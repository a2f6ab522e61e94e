/*
 * Artefact market state: the next reroll time, the reroll count, restart and slot purchase
 * multipliers, and the slots with their count.
 */
using System.Collections.Generic;

namespace Shared.Protocol.PlayerContext
{
	public interface IArtefactMarketSlots
	{
		int NextRerollTime { get; }

		int CountOfRerolls { get; }

		float ConsecutiveMarketRestartMultiplier { get; }

		float SlotPurchaseMultiplier { get; }

		IEnumerable<IArtefactMarketSlot> Slots { get; }

		int SlotsCount { get; }

		/// <summary>
		/// Looks a slot up by its short slot id, which is separate from its position in Slots.
		/// </summary>
		IArtefactMarketSlot GetArtefactMarketSlotBySlotId( short slotId );

		/// <summary>
		/// Takes a complete ArtefactMarketSlots object as the new data.
		/// </summary>
		void Update( ArtefactMarketSlots newData );
	}
}
