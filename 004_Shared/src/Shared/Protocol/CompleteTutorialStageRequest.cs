/*
 * Reports a tutorial stage as completed or cancelled, adding Stage, IsCancelled and IsForced to
 * the stream in that order.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class CompleteTutorialStageRequest : IDataStruct
    {
        public byte Stage;
        public bool IsCancelled;
        public bool IsForced;

        public CompleteTutorialStageRequest()
        {
            IsForced = true;
        }
        
        public CompleteTutorialStageRequest(byte stage, bool isCancelled, bool isForced = true) : this()
        {
            Stage      = stage;
            IsCancelled = isCancelled;
            IsForced   = isForced;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Stage);
            dst.Add(ref IsCancelled);
            dst.Add(ref IsForced);

            return true;
        }

        public bool Validate()
        {
            // Stage is a byte, so it cannot be negative; only stage 0 is rejected.
            return Stage > 0;
        }
    }
}
