/*
 * Carries camera instructions: a target point, a distance, the time to travel there, whether to
 * come back to the player, how long to stay and how long the return takes. Construct sets the
 * public fields on a pooled instance. Serialize sends the position as separate x and y components,
 * followed by the scalars in declaration order.
 */
using System;

using Shared.BinarySerializer;
using Shared.Battle.LogicMessages;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
    public sealed class MoveCameraToPoint : BlueprintMessage
    {
        public Geom2d.Vector Position;
        public Single Distance;
        public Single MoveToTargetDuration;
        public bool ReturnToPlayer;
        public Single StayAtTargetDuration;
        public Single ReturnDuration;

		public MoveCameraToPoint()
        {
        }

		public static MoveCameraToPoint Construct(Geom2d.Vector position, Single distance, Single moveToTargetDuration, Boolean isReturnToPlayer, Single stayAtTargetDuration, Single returnDuration)
        {
            var result = ObjectPool<MoveCameraToPoint>.Allocate();
            result.Position = position;
            result.Distance = distance;
            result.MoveToTargetDuration = moveToTargetDuration;
            result.ReturnToPlayer = isReturnToPlayer;
            result.StayAtTargetDuration = stayAtTargetDuration;
            result.ReturnDuration = returnDuration;
            return result;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);
            // The vector is written one component at a time; because each Add takes its argument
            // by ref, reading fills Position.x and Position.y in place.
            saver.Add(ref Position.x);
            saver.Add(ref Position.y);
            saver.Add(ref Distance);
            saver.Add(ref MoveToTargetDuration);
            // Both stay and return durations are always sent, even when ReturnToPlayer is false.
            saver.Add(ref ReturnToPlayer);
            saver.Add(ref StayAtTargetDuration);
            saver.Add(ref ReturnDuration);
            return true;
        }
    }
}
