/*
 * Abstract wrapper that serializes by delegating to a held FromT, which Init may replace after
 * construction.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public abstract class ModelBox<FromT> : IDataStruct
        where FromT : IDataStruct, new() 
    {
        FromT mData;

        protected ModelBox(FromT data)
        {
            Init(data);
        }

        #region IDataStruct members

        bool IDataStruct.Serialize(IBinarySerializer dst)
        {
            // When no data is held, nothing is written or read and false is returned; for a
            // value-type FromT this check is always true.
            if( mData != null )
                return mData.Serialize(dst);
            return false;
        }

        #endregion IDataStruct members

        protected FromT Data{ get { return mData; } }

        /// <summary>
        /// This method is used by the protocol packer
        /// </summary>
        public void Init(FromT data)
        {
            mData = data;
        }
    }
}
