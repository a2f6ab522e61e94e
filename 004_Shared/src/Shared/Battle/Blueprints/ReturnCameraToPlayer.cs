/*
 * Carries one duration for returning the camera to the player. Construct sets the public Time
 * field on a pooled instance, and Serialize appends it after the base fields.
 */
using System;

using Shared.BinarySerializer;
using Shared.Battle.LogicMessages;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
    public sealed class ReturnCameraToPlayer : BlueprintMessage
    {
        public Single Time;
		public ReturnCameraToPlayer()
        {
        }

		public static ReturnCameraToPlayer Construct(Single time)
        {
            var result = ObjectPool<ReturnCameraToPlayer>.Allocate();

            result.Time = time;

            return result;
        }
		
		public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);
			// The single float is the whole payload beyond the base fields.
			saver.Add(ref Time);
            return true;
        }
    }
}
