/*
 * Serializes a list of ID arrays, one per player role, as a count followed by each array in order.
 */
using System.Collections.Generic;

using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class BattleTopologyModel : IDataStruct
	{
		public List<IDLong<IClient>[]> playerRoles;

		public BattleTopologyModel()
		{
		}

		public bool Serialize(IBinarySerializer saver)
		{
			var count = 0;
			// When reading, playerRoles is replaced by a new list that holds count arrays.
			if (saver.isReader())
			{
				saver.Add(ref count);
				playerRoles = new List<IDLong<IClient>[]>();
				for (var i = 0; i < count; ++i)
				{
					IDLong<IClient>[] playersById = null;
					saver.Add(ref playersById);

					playerRoles.Add(playersById);
				}
			}
			else // is writer
			{
				// A null list is written as count 0, so a reader receives an empty list rather
				// than null.
				count = playerRoles == null
					? 0
					: playerRoles.Count;
				saver.Add(ref count);
				for (var i = 0; i < count; ++i)
				{
					var playersById = playerRoles[i];
					saver.Add(ref playersById);
				}
			}
			return true;
		}
	}
}
