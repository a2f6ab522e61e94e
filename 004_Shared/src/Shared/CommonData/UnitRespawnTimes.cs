/*
 * When each dead unit comes back: the server time of its respawn, by entity id. The server sends
 * the whole table in a UnitRespawnTimesMessage and the client copies it in with UpdateFrom.
 * Serialize writes the count, then id and time of each entry.
 */
using System.Collections.Generic;
using Shared.Battle;
using Shared.BinarySerializer;

namespace Shared.CommonData
{
	public class UnitRespawnTimes : IDataStruct
	{
		private readonly Dictionary<ID<IEntity>, Time> mTimes = new Dictionary<ID<IEntity>, Time>();

		public UnitRespawnTimes()
		{
		}

		public int Count { get { return mTimes.Count; } }

		public void SetRespawnTime(ID<IEntity> unitId, Time respawnTime)
		{
			mTimes[unitId] = respawnTime;
		}

		public void Remove(ID<IEntity> unitId)
		{
			mTimes.Remove(unitId);
		}

		/// <summary>
		/// False, and Time.Zero, for a unit that is not waiting for a respawn.
		/// </summary>
		public bool RespawnTimeForUnit(ID<IEntity> unitId, out Time respawnTime)
		{
			if (mTimes.TryGetValue(unitId, out respawnTime))
				return true;
			respawnTime = Time.Zero;
			return false;
		}

		/// <summary>
		/// Replaces this table's entries with a copy of the other's.
		/// </summary>
		public void UpdateFrom(UnitRespawnTimes other)
		{
			mTimes.Clear();
			if (other == null)
				return;
			foreach (var pair in other.mTimes)
				mTimes[pair.Key] = pair.Value;
		}

		public bool Serialize(IBinarySerializer dst)
		{
			int count = mTimes.Count;
			dst.Add(ref count);
			if (dst.isReader())
			{
				mTimes.Clear();
				for (int i = 0; i < count; ++i)
				{
					var id = ID<IEntity>.Invalid;
					var time = Time.Zero;
					dst.Add(ref id);
					dst.Add(ref time);
					mTimes[id] = time;
				}
			}
			else
			{
				foreach (var pair in mTimes)
				{
					var id = pair.Key;
					var time = pair.Value;
					dst.Add(ref id);
					dst.Add(ref time);
				}
			}
			return true;
		}
	}
}
