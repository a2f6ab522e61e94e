/*
 * Defines a player's achievement records and a list of them for the binary protocol. Achievements
 * keeps its entries through ArrayOf, and each Achievement passes its fields to an
 * IBinarySerializer in a fixed order.
 */
using System;
using Shared.BinarySerializer;
using Shared.CommonData;

namespace Shared.Protocol.PlayerContext
{
    public class Achievements : ArrayOf<Achievement>
    {
        public Achievements()
        {}

        public Achievements(Achievement[] achievements)
            : base(achievements)
        {
        }

		public override string ToString()
		{
			return string.Format("[Achievements] {0}", base.ToString());
		}

    }

    public class Achievement : IDataStruct
    {
		public Int16 DescriptionId;
		public Int32 CounterValue;
		public byte StageId;

		/// <summary>
		/// The stage state is held as a raw byte so the serializer can handle it as one byte, and
		/// the StageState property casts it to and from AchievementStageState.
		/// </summary>
		private byte _stageState;

        public AchievementStageState StageState
        {
            get { return (AchievementStageState) _stageState; }
            set { _stageState = (byte) value; }
        }

	    public Int32[]  StagesCompleteTimes;

        public Achievement()
        { }

        /// <summary>
        /// The order of these calls fixes the field layout, so a reordered or added field must
        /// match on the other side. StagesCompleteTimes is serialized but left out of ToString.
        /// </summary>
        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref DescriptionId);
            dst.Add(ref CounterValue);
            dst.Add(ref StageId);
            dst.Add(ref _stageState);
            dst.Add(ref StagesCompleteTimes);
            return true;
        }

		public override string ToString()
		{
			return string.Format("[Achive] DescId = '{0}'; Count = '{1}', StageId = {2}, StageState = {3}", DescriptionId, CounterValue, StageId, StageState);
		}
	}

}
