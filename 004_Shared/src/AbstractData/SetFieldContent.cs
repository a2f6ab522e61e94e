/*
 * One field of a DataSet: the entity registered under a field id, plus whether serializers write
 * and read it.
 */
using AbstractDataSerializerView;
using AbstractDataUIView;

namespace AbstractData
{
    public class SetFieldContent : BaseFieldContent, ISetFieldContent, AbstractDataSerializerView.ISetFieldContent, ISetFieldContentUI
    {
        private readonly DataEntity mData;
        private readonly bool mIsSerializable;

        public SetFieldContent(DataEntity data, bool isSerializable)
        {
            mData = data;
            mIsSerializable = isSerializable;
        }

        IDataEntityUI ISetFieldContentUI.Data { get { return mData; } }
        IDataEntity AbstractDataSerializerView.ISetFieldContent.Data { get { return mData; } }
        public DataEntity Data { get { return mData; } }

        public bool IsSerializable { get { return mIsSerializable; } }
    }
}
