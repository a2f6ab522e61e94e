/*
 * Field content holding one TypedDataEntity, exposed through a Data property for each of three
 * interfaces.
 */
using AbstractDataSerializerView;
using AbstractDataUIView;

namespace AbstractData
{
    public class ListFieldContent : BaseFieldContent, IListFieldContent, AbstractDataSerializerView.IListFieldContent, IListFieldContentUI
    {
        private readonly TypedDataEntity mData;

        public ListFieldContent(TypedDataEntity data)
        {
            mData = data;
        }

        /// <summary>
        /// Both explicit properties return the same field, so every view shares one object.
        /// </summary>
        ITypedDataEntityUI IListFieldContentUI.Data { get { return mData; } }
        AbstractDataSerializerView.ITypedDataEntity AbstractDataSerializerView.IListFieldContent.Data { get { return mData; } }
        public TypedDataEntity Data { get { return mData; } }
    }
}
