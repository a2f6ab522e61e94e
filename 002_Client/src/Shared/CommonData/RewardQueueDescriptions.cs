/*
 * The design data of reward queues, read from
 * Assets/LogicResources/Runtime/Data/RewardQueues.bytes: a storage document (XML of
 * CStorageSerializer). Only Init is called yet: the document is kept, for the readers the UI will
 * need.
 */
using Shared.Utils;

namespace Shared.CommonData
{
	public class RewardQueueDescriptions : IRewardQueueDescriptions
	{
		private StorageFolder mData;

		/// <summary>
		/// Data that is no storage document is logged and leaves the descriptions empty.
		/// </summary>
		public void Init(byte[] data)
		{
			mData = new StorageFolder();
			if (!CStorageSerializer.loadFromXDoc(XMLExtensions.XDocumentFromBytes(data), mData, false))
			{
				Log.e("RewardQueueDescriptions: the data is no storage document");
			}
		}
	}
}
