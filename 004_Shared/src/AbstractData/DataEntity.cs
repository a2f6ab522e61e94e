/*
 * Base for entities seen through a serializer view and a UI view. Each As* method casts the
 * instance with "as", so it returns null when the subclass lacks the requested interface.
 */
using System;
using AbstractDataSerializerView;
using AbstractDataUIView;

namespace AbstractData
{
    public abstract class DataEntity : IDataEntity, IDataEntityUI
    {
        /// <summary>
        /// Subclasses report their kind here. The As* casts never read it, so it must agree with
        /// the interfaces the subclass implements.
        /// </summary>
        public abstract DataType Type { get; }

        IDataValueUI IDataEntityUI.AsValue()
        {
            return this as IDataValueUI;
        }

        IDataArrayUI IDataEntityUI.AsArray()
        {
            return this as IDataArrayUI;
        }

        IDataListUI IDataEntityUI.AsList()
        {
            return this as IDataListUI;
        }

        IDataSetUI IDataEntityUI.AsSet()
        {
            return this as IDataSetUI;
        }

        IDataValue IDataEntity.AsValue()
        {
            return this as IDataValue;
        }

        IDataArray IDataEntity.AsArray()
        {
            return this as IDataArray;
        }

        IDataList IDataEntity.AsList()
        {
            return this as IDataList;
        }

        IDataSet IDataEntity.AsSet()
        {
            return this as IDataSet;
        }
    }
}
