/*
 * Names one artefact by DescId for upgrade. Validate accepts only a DescId above zero, so 0 or a
 * negative id is rejected.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class PurchaseArtefactUpgradeRequest : IDataStruct
	{
		public short DescId;

		public PurchaseArtefactUpgradeRequest()
		{
		}

		public PurchaseArtefactUpgradeRequest(short descId)
		{
			DescId = descId;
		}

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref DescId);
			return true;
		}

		public bool Validate()
		{
			return DescId > 0;
		}
	}
}
