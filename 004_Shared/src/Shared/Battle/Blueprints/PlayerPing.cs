/*
 * Carries a ping notification aimed at a target entity. Construct fills a pooled instance, and
 * Serialize appends the notification as one byte after the base fields.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
    using static Common;
    using LogicMessages;
    public sealed class PlayerPing : BlueprintMessage
    {
        private PingNotification mNotification;

        public PlayerPing()
        {
        }

        public static PlayerPing Construct(
            ID<IEntity> target,
            PingNotification notify
            )
        {
            PlayerPing res = ObjectPool<PlayerPing>.Allocate();
            res.mTarget = target;
            res.mNotification = notify;

            return res;
        }

        
        public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);

            // Only one byte is sent, so notification values must fit in 0..255. On read, the cast
            // back restores the enum from that byte.
            byte notify = (byte)mNotification;
            saver.Add(ref notify);
            mNotification = (PingNotification)notify;

            return true;
        }

        public PingNotification Notification
        {get {return mNotification;}}
    }
}
