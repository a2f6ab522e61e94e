/*
 * Commands the black market UI issues: update, reroll, and buy shards with a completion callback.
 */
using System;

namespace Client.UI
{
	public interface IBlackMarketCommandsProvider
	{
		void UpdateBlackMarketCommand();
		void RerollBlackMarketCommand();

		void BuyShardsCommand(short slotId, int count, Action callback);
	}
}
