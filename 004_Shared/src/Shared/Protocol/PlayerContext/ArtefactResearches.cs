/*
 * Carries a player's artefact research state over the binary protocol. ArtefactResearches holds
 * counters and timing values and wraps one ArtefactResearch that describes the research itself.
 * Both types read and write through a single Serialize method driven by IBinarySerializer, so
 * saving and loading use the same field order. The outer object writes its four scalars first and
 * then the nested research. It also exposes its fields read-only through IArtefactResearch.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol.PlayerContext
{
    public class ArtefactResearches : IDataStruct, IArtefactResearch
    {
        public int CountOfCompletes;
        public int AddConstant;
        public float ConsecutiveOpen;
        public int CompleteLastTime;

        public ArtefactResearch Research;



        public ArtefactResearches()
        {
        }

        public ArtefactResearches(ArtefactResearch research)
        {
            Research = research;
        }



        #region IArtefactResearch

        /// <summary>
        /// These explicit implementations give code that holds only an IArtefactResearch read-only
        /// access to the public fields. They return the current field values, so later writes to
        /// the fields show through.
        /// </summary>
        int IArtefactResearch.CountOfCompletes
        {
            get { return CountOfCompletes; }
        }

        int IArtefactResearch.AddConstant
        {
            get { return AddConstant; }
        }

        float IArtefactResearch.ConsecutiveOpen
        {
            get { return ConsecutiveOpen; }
        }

        int IArtefactResearch.CompleteLastTime
        {
            get { return CompleteLastTime; }
        }

        ArtefactResearch IArtefactResearch.Research
        {
            get { return Research; }
        }

        #endregion



        public override string ToString()
        {
            return string.Format("[{0}] CoC = '{1}'; {2}", nameof(ArtefactResearches), CountOfCompletes, Research);
        }

        /// <summary>
        /// The same method both writes and reads, so the order of the Add calls is the layout:
        /// CountOfCompletes, AddConstant, ConsecutiveOpen, CompleteLastTime, then the nested
        /// Research.
        /// </summary>
        public bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref CountOfCompletes);
            saver.Add(ref AddConstant);
            saver.Add(ref ConsecutiveOpen);
            saver.Add(ref CompleteLastTime);
            saver.Add(ref Research);

            return true;
        }
    }

    public class ArtefactResearch : IDataStruct
    {
        public short DescId;
        public int CompleteTime;
        public ArtefactResearchStatus Status;
        public float MulConstant;
		public bool IsCompleteFree;

	    public ArtefactResearch()
        {
        }

        public override string ToString()
        {
            return string.Format("[{0}] DescId = '{1}'; CompleteTime = '{2}'; Status = '{3}'; Free = '{4}'", nameof(ArtefactResearch), DescId, CompleteTime, Status, IsCompleteFree);
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref DescId);
            dst.Add(ref CompleteTime);
            // Status goes through a byte copy. On read the byte is cast back to the enum; on write
            // the field is left untouched.
            var status = (byte)Status;
            dst.Add(ref status);
            if (dst.isReader())
            {
                Status = (ArtefactResearchStatus)status;
            }
            dst.Add(ref MulConstant);
            dst.Add(ref IsCompleteFree);
            return true;
        }
    }
}
