/*
 * Ban request listing target player ids, an unban time and a reason, serialized in that order,
 * with validate as the check on a received request.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
		public class BanRequest : IDataStruct
		{
				public long[] targetIds;
				public int unbanTime;
				public string reason;


				public BanRequest()
				{
				}


				public bool Serialize(IBinarySerializer dst)
				{
						dst.Add(ref targetIds);
						dst.Add(ref unbanTime);
						dst.Add(ref reason);
						return true;
				}


				/// <summary>
				/// True only when there is at least one target, reason is non-empty and at most
				/// reasonLimit characters, and every target id is positive and differs from
				/// punisher; e.g. punisher 5 with targets {3, 5} fails.
				/// </summary>
				public bool validate(long punisher, int reasonLimit)
				{
						if (targetIds != null && targetIds.Length > 0 && !string.IsNullOrEmpty(reason) && reason.Length <= reasonLimit)
						{
								for (int i = 0; i < targetIds.Length; ++i)
								{
										if (targetIds[i] == punisher || targetIds[i] <= 0)
												return false;
								}
								return true;
						}
						return false;
				}
		}
}
