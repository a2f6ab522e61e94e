/*
 * Reports a health change on a target entity and who caused it. Construct fills a pooled instance,
 * and Serialize appends the delta and the caster id after the base message fields.
 */
using System;

using Shared.BinarySerializer;
using Shared.Battle.LogicMessages;
using Shared.Pool;

namespace Shared.Battle.Blueprints
{
    public sealed class HPChange : BlueprintMessage
    {
        private int mHPDelta;

        private ID<IEntity> mCaster;
		public HPChange()
        {
        }
        
		public Int32 HPDelta
        {get{return mHPDelta;}}
        
        public ID<IEntity> Caster
        {get{return mCaster;}}
        

		/// <summary>
		/// The caster comes first in the argument list, but the target goes into the inherited
		/// mTarget field.
		/// </summary>
		public static HPChange Construct(ID<IEntity> caster, ID<IEntity> target, int hpDelta)
        {
            var result = ObjectPool<HPChange>.Allocate();
            result.mTarget = target;
            result.mHPDelta = hpDelta;
			result.mCaster = caster;

            return result;
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            base.Serialize(saver);
            // The delta precedes the caster id; reading takes them in this same order.
            saver.Add(ref mHPDelta);
			saver.Add(ref mCaster);
            return true;
        }
    }
}
