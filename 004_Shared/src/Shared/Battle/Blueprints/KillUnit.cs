/*
 * Describes one unit's death: slayer id, both sides' roles, their description and skin ids, a tag
 * for the killed unit, the time of the kill, and the slayer's series and kill count. Construct
 * fills a pooled instance, with the killed unit stored in the inherited target field. Serialize
 * moves all fields after the base fields in an order that differs from Construct's argument order.
 * Read-only properties expose the values, and KilledUnitID simply returns that target.
 */
using System;

using Shared.BinarySerializer;
using Shared.Battle.LogicMessages;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
    public sealed class KillUnit : BlueprintMessage
    {
        /// <summary>
        /// How many heroes the slayer has killed in quick succession with this kill.
        /// </summary>
        public enum SerialKill
        {
            Single,
            Double,
            /// <summary>
            /// Sent as an int, so member order fixes the wire values: Single 0, Double 1, Tripple
            /// 2. Inserting a member before an existing one would shift the values that follow.
            /// </summary>
            Tripple,
        }

        /// <summary>
        /// Only the slayer needs its own id field; the killed unit's id is the inherited target.
        /// </summary>
        private ID<IEntity> mSlayerId;

        private BattleTopology.PlayerRole mSlayerRole;

        private BattleTopology.PlayerRole mKilledRole;
        
        private Int16 mDescriptionIdSlayer;
        
        private Int16 mDescriptionIdKilled;
        
        private Int16 mSkinIdSlayer;

        private Int16 mSkinIdKilled;

        private String mKilledTag;

        private Time mKillingTime;

        private SerialKill mSeries;

        private Int32 mKillsCount;
		public KillUnit()
        {
        }

		/// <summary>
		/// Arguments take slayer description, slayer skin, killed description, killed skin, an
		/// order that differs from the serialized layout. By default, series and killsCount
		/// describe a lone first kill (Single, 1).
		/// </summary>
		public static KillUnit Construct(ID<IEntity> target, ID<IEntity> killerId, BattleTopology.PlayerRole slayer, BattleTopology.PlayerRole killed, Int16 descriptionIdSlayer, Int16 skinIdSlayer, Int16 descriptionIdKilled, Int16 skinIdKilled, String killedTag, Time killingTime, SerialKill series = SerialKill.Single, Int32 killsCount = 1)
        {
            var result = ObjectPool<KillUnit>.Allocate();
			result.mSlayerId = killerId;
            result.mTarget = target;
            result.mSlayerRole = slayer;
            result.mKilledRole = killed;
            result.mDescriptionIdSlayer = descriptionIdSlayer;
            result.mDescriptionIdKilled = descriptionIdKilled;
            result.mSkinIdSlayer = skinIdSlayer;
            result.mSkinIdKilled = skinIdKilled;
            result.mKilledTag = killedTag;
            result.mKillingTime = killingTime;
            result.mSeries = series;
            result.mKillsCount = killsCount;
            return result;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);
            // This sequence is the wire layout. The killed role comes before the slayer role, and
            // description ids come before skin ids.
            saver.Add(ref mKilledRole);
            saver.Add(ref mSlayerRole);
            saver.Add(ref mSlayerId);
            saver.Add(ref mDescriptionIdSlayer);
            saver.Add(ref mDescriptionIdKilled);
            saver.Add(ref mSkinIdSlayer);
            saver.Add(ref mSkinIdKilled);
            saver.Add(ref mKilledTag);
            saver.Add(ref mKillingTime);
            // The series goes through an int for the serializer and is cast back, which on read
            // stores the decoded value.
            int series = (int)mSeries;
            saver.Add(ref series);
            mSeries = (SerialKill)series;
            saver.Add(ref mKillsCount);
            return true;
        }

        public ID<IEntity> SlayerUnitId
        {
            get {return mSlayerId;}
        }
        
        /// <summary>
        /// Returns the inherited target, because the killed unit has no separate field.
        /// </summary>
        public ID<IEntity> KilledUnitID
        {
            get {return mTarget;}
        }

        public BattleTopology.PlayerRole SlayerRole
        {
            get { return mSlayerRole; }
        }

        public BattleTopology.PlayerRole KilledRole
        {
            get { return mKilledRole; }
        }

        public Int16 DescriptionIdSlayer
        {
            get { return mDescriptionIdSlayer; }
        }

        public Int16 SkinIdSlayer
        {
            get { return mSkinIdSlayer; }
        }

        public Int16 DescriptionIdKilled
        {
            get { return mDescriptionIdKilled; }
        }

        public Int16 SkinIdKilled
        {
            get { return mSkinIdKilled; }
        }

        public String KilledTag
        {
            get { return mKilledTag; }
        }

        public Time KillingTime
        {get { return mKillingTime; }}

        public SerialKill Series
        {
            get { return mSeries; }
        }

        /// <summary>
        /// The slayer's kills without dying, this one included.
        /// </summary>
        public Int32 KillsCount
        {
            get { return mKillsCount; }
        }
    }
}
