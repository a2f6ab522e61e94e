/*
 * Carries one chunk of update data for an entity: a chunk length in milliseconds stored in a byte,
 * and a reference-counted raw buffer. The mode is not sent; a reader rebuilds it from whether the
 * buffer is empty. Buffers are released when the message is collected, so callers take their own
 * reference through GetRawData.
 */
using Shared.CommonData;
using Shared.Pool;
using Shared.BinarySerializer;
using DBG;

namespace Shared.Battle.LogicMessages
{
    public sealed class EntityUpdateMessage : EntityIdMessage
    {
        public enum UpdateMode
        {
            /// <summary>
            /// VoidData marks a message that has not been given content and must not be written;
            /// the alias names map one-to-one onto the three modes.
            /// </summary>
            VoidData, SkippedData, FullData,

            // The names the client's chunk applier uses.
            Void = VoidData, Empty = SkippedData, Full = FullData
        };

        private byte mChunkLength;
        private ByteArray mRawData;
        
        private UpdateMode mMode;

        public EntityUpdateMessage()
        {
            mMode = UpdateMode.VoidData;
        }

        public static EntityUpdateMessage Construct(ID<IEntity> id, DeltaTime chunkLength)
        {
            EntityUpdateMessage result = ObjectPool<EntityUpdateMessage>.Allocate();
            result.mId = id;
            // Only one byte is kept, so lengths must be 0..255 ms; in an unchecked context, 300 ms
            // would become 44.
            result.mChunkLength = (byte)chunkLength.MilliSeconds;
            // Even the void form gets an empty buffer, so mRawData is not null until Collect.
            result.mRawData = ByteArray.Allocate(0);
            result.mMode = UpdateMode.VoidData;

            return result;
        }

        public static EntityUpdateMessage Construct(ID<IEntity> id, DeltaTime chunkLength, ByteArray data)
        {
            EntityUpdateMessage result = ObjectPool<EntityUpdateMessage>.Allocate();
            result.mId = id;
            result.mChunkLength = (byte)chunkLength.MilliSeconds;
            // A null buffer means a skipped chunk: an empty buffer is put in its place. A non-null
            // buffer, even an empty one, gives FullData, although an empty one reads back as
            // SkippedData.
            result.mRawData = data ?? ByteArray.Allocate(0);
            result.mMode = data != null ? UpdateMode.FullData : UpdateMode.SkippedData;

            return result;
        }

        public DeltaTime ChunkLength { get { return DeltaTime.FromMiliseconds((int)mChunkLength); } }

        public ByteArray GetRawData()
        {
            // Hands out an extra reference that the caller owns and must release; the message
            // keeps its own until Collect.
            return mRawData.AddRef();
        }

        public UpdateMode Mode { get { return mMode; } }
        public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);
            saver.Add(ref mChunkLength);
            saver.Add(ref mRawData);

            // On read, a non-empty buffer gives FullData and an empty one SkippedData, so VoidData
            // never comes from the wire. On write, the assert requires a mode set by one of the
            // Construct methods.
            if (saver.isReader())
                mMode = mRawData.Length > 0 ? UpdateMode.FullData : UpdateMode.SkippedData;
            else
                Diagnostics.Assert(mMode != UpdateMode.VoidData);

            return true;
        }

        protected override void Collect()
        {
            // Releases the message's reference and clears the field before base collection, so a
            // second Collect cannot release the same buffer again.
            if (mRawData != null)
            {
                mRawData.Release();
                mRawData = null;
            }

            base.Collect();
        }
    }
}
