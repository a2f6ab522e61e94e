/*
 * Parts of Untrusted's classes that no other file holds: a chunk chain's view of its head chunk
 * (where it would be applied, in the chain's time).
 */
using Shared;

namespace Client.Battle
{
    public partial class Untrusted : Shared.Battle.Common
    {
        protected sealed partial class ChunkInterpolator
        {
            private abstract partial class ChunkChain<TChunk>
            {
                /// <summary>
                /// The head chunk, starting at the chain's Start, without taking it; false when the
                /// chain is empty.
                /// </summary>
                public bool ShowHeadChunk(out Chunk chunk)
                {
                    if (mList.Count > 0)
                    {
                        chunk = new Chunk(Start, mList.Head, mIsPersistent);
                        return true;
                    }

                    chunk = default(Chunk);
                    return false;
                }
            }
        }
    }
}
