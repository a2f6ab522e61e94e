/*
 * Carries one player's loading progress, keyed by role. The int constructor keeps only the low
 * byte, so 300 becomes 44. Serialize handles role before progress, and both ends depend on that
 * order.
 */
using System;
using Shared.BinarySerializer;
using Shared.Battle;

namespace Shared.Protocol
{
	public class BattleLoadingProgress : IDataStruct
	{
		private BattleTopology.PlayerRole mRole;
		private byte mProgress;

		public BattleLoadingProgress() {}

		public BattleLoadingProgress(BattleTopology.PlayerRole role, int progress)
		{
			mRole = role;
			mProgress = (byte)progress;
		}

		public BattleLoadingProgress(BattleTopology.PlayerRole role, byte progress)
		{
			mRole = role;
			mProgress = progress;
		}

		public BattleTopology.PlayerRole Role { get { return mRole; } }
		public int Progress { get { return mProgress; } }

		public bool Serialize(IBinarySerializer saver)
		{
			saver.Add(ref mRole);
			saver.Add(ref mProgress);
			return true;
		}
	}
}
