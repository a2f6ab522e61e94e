/*
 * Client-side copy of one player artefact, keyed by its description id and refreshed from protocol
 * artefact records. Update reports whether count or level changed, so the owning collection can
 * decide whether to notify listeners.
 */
using Shared.Protocol.PlayerContext;

namespace Client.CoreLoop
{
    public class Artefact : IArtefact
    {
        private short mDescriptionId;
        private int mCount;
        public byte mLevel;
        public short mLastGamesUseCount;

        public Artefact(Shared.Protocol.PlayerContext.Artefact artefact): this(artefact.DescriptionId)
        {
           Update(artefact);
        }

        public Artefact(short descId)
        {
            mDescriptionId = descId;
        }

        public short DescriptionId { get { return mDescriptionId; } }
        public int Count { get { return mCount; } }
        public byte Level { get { return mLevel; } }
        public short LastGamesUseCount { get { return mLastGamesUseCount; } }
        

        /// <summary>
        /// Returns true only when Count or Level differs. LastGamesUseCount is copied too, but its
        /// change alone never makes the result true.
        /// </summary>
        public bool Update(Shared.Protocol.PlayerContext.Artefact artefact)
        {
            bool result = false;
            result |= (mCount != artefact.Count);
            result |= (mLevel != artefact.Level);
            mCount = artefact.Count;
            mLevel = artefact.Level;
            mLastGamesUseCount = artefact.LastGamesUseCount;
            return result;
        }
    }
}
