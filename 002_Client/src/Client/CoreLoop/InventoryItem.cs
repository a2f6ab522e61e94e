/*
 * Holds one inventory entry's description id and count; Update stores a new count and reports
 * whether it differed.
 */
namespace Client.CoreLoop
{
    using Shared.Protocol.PlayerContext;

    public class InventoryItem : IInventoryItem
    {
        short mDescriptionId;

        int mCount;

        /// <summary>
        /// The count starts at 0, so an incoming item with count 0 makes the Update call report no
        /// change.
        /// </summary>
        public InventoryItem(Shared.Protocol.PlayerContext.InventoryItem item) : this(item.DescriptionId)
        {
            Update(item.Count);
        }

        public InventoryItem(short descId)
        {
            mDescriptionId = descId;
        }

        public short DescriptionId { get { return mDescriptionId; } }

        public int Count { get { return mCount; } }

        public bool Update(int count)
        {
            bool ret = (mCount != count);

            mCount = count;

            return ret;
        }
    }
}
