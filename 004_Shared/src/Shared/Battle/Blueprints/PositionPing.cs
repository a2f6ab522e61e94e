/*
 * Carries a ping notification tied to a map position rather than an entity. Construct sets the
 * position and notification on a pooled instance, and Serialize appends the vector and a one-byte
 * notification after the base fields.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
    using static Common;
    using Geom2d;
    using LogicMessages;

    public sealed class PositionPing : BlueprintMessage
    {
		public PositionPing()
        {
        }

		public PingNotification Notification
        {get {return mNotification;}}

        public Geom2d.Vector Position
        {get {return mPosition;}}

		private Vector mPosition;
		private PingNotification mNotification;

		public static PositionPing Construct(Vector position, PingNotification notification)
        {
            var result = ObjectPool<PositionPing>.Allocate();
			result.mPosition = position;
			result.mNotification = notification;

            return result;
        }
		
		public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);
			saver.Add(ref mPosition);

			// The notification is narrowed to a byte for sending and cast back on read, so its
			// values must fit in 0..255.
			byte notify = (byte)mNotification;
			saver.Add(ref notify);
			mNotification = (PingNotification)notify;

			return true;
		}
    }
}
