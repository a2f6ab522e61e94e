/*
 * Carries the outcome of a cheat command back for a target entity: its status, a sequence id and
 * the command text. Construct fills a pooled instance, and Serialize appends these fields after
 * the base message fields. Every Add takes its field by ref, so the same call both writes and
 * reads.
 */
using System;

using Shared.BinarySerializer;
using Shared.Battle.LogicMessages;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
    public sealed class CheatResponce : BlueprintMessage
    {
        public enum CHEAT_EXECUTION_STATUS
        {
            STATUS_OK = 0,
            STATUS_FAILED = -1
        }
        
        private Int32 mSeqId;
        
        private CHEAT_EXECUTION_STATUS mExecutionStatus;
        
        private String mChatCommand;
		public CheatResponce()
        {
        }
        
		public Int32 SequenceID
        {get{return mSeqId;}}
        
        public Shared.Battle.Blueprints.CheatResponce.CHEAT_EXECUTION_STATUS Status
        {get{return mExecutionStatus;}}
        
        public String ChatCommand
        {get{return mChatCommand;}}
        

		public static CheatResponce Construct(ID<IEntity> affectedTargetId, Int32 seqId, CHEAT_EXECUTION_STATUS status, String chatCommand)
        {
            // Taken from ObjectPool instead of created with new, so all four fields are assigned
            // here and none keeps a value from the pooled object's earlier state.
            var result = ObjectPool<CheatResponce>.Allocate();
            result.mTarget = affectedTargetId;
            result.mSeqId = seqId;
            result.mExecutionStatus = status;
            result.mChatCommand = chatCommand;

            return result;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            // Base-class fields go first, and the three below follow in a fixed order that the
            // reading side must mirror.
            base.Serialize(saver);
            saver.Add(ref mSeqId);
            // The enum travels as an int, so STATUS_FAILED goes out as -1. On read, the cast back
            // stores the decoded status; on write, it leaves the value unchanged.
            int status = (int)mExecutionStatus;
            saver.Add(ref status);
            mExecutionStatus = (CHEAT_EXECUTION_STATUS)status;
            saver.Add(ref mChatCommand);
            return true;
        }
    }

}
